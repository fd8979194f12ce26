namespace ElbeRix.Flow.Server.Scripting {
	/// <summary>
	/// Представляет базовый класс для пользователей, синхронизируемых с Active Directory.
	/// </summary>
	public abstract class AdSyncUserBase {
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AdSyncUserBase"/>.
		/// </summary>
		/// <param name="flowLogin">Логин пользователя в системе Flow.</param>
		/// <param name="active">Флаг активности пользователя.</param>
		public AdSyncUserBase(string flowLogin, bool active) {
			FlowLogin = flowLogin;
			Active = active;
		}

		/// <summary>
		/// Attributes read from the synced account; AdSyncUserContext joins GivenName and Surname
		/// into the profile's full name.
		/// </summary>
		public abstract string AccountName { get; }
		public abstract string GivenName { get; }
		public abstract string Surname { get; }
		public abstract string EmailAddress { get; }
		/// <summary>
		/// Set once through the constructor and read-only afterwards.
		/// </summary>
		public string FlowLogin { get; private set; }
		public bool Active { get; private set; }

		/// <summary>
		/// Получает значение свойства пользователя по его имени.
		/// </summary>
		/// <param name="propertyName">Имя свойства.</param>
		/// <returns>Значение свойства или null, если свойство не найдено.</returns>
		public abstract object GetProperty(string propertyName);
	}
}
