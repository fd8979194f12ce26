using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Server.Scripting {
	/// <summary>
	/// Представляет пустого пользователя AD с минимальными данными.
	/// </summary>
	public class EmptyAdSyncUser : AdSyncUserBase {
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="EmptyAdSyncUser"/> с минимальными данными.
		/// </summary>
		/// <param name="name">Имя пользователя.</param>
		public EmptyAdSyncUser(string name)
			: base(name, true) {
			_properties = new Dictionary<string, object>();
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="EmptyAdSyncUser"/> с полными данными.
		/// </summary>
		/// <param name="name">Имя пользователя.</param>
		/// <param name="givenName">Имя пользователя.</param>
		/// <param name="surname">Фамилия пользователя.</param>
		/// <param name="active">Флаг активности пользователя.</param>
		public EmptyAdSyncUser(string name, string givenName, string surname, bool active)
			: base(name, active) {
			_properties = new Dictionary<string, object>();
			GivenName = givenName;
			Surname = surname;
		}

		/// <summary>
		/// The account name is the Flow login passed to the constructor.
		/// </summary>
		public override string AccountName => FlowLogin;
		/// <summary>
		/// Default to empty so the single-argument constructor gives a full name of one space.
		/// </summary>
		public override string GivenName { get; } = string.Empty;
		public override string Surname { get; } = string.Empty;

		/// <summary>
		/// Always empty, so syncing this account clears the profile's email.
		/// </summary>
		public override string EmailAddress => string.Empty;

		private Dictionary<string, object> _properties;

		public override object GetProperty(string propertyName) {
			// A missing attribute yields null, which makes GetAdProperty fall back to reflection
			// and then to an empty string.
			return _properties.TryGetValue(propertyName, out var value) ? value : null;
		}

		/// <summary>
		/// Replaces the whole attribute table rather than merging, and keeps the caller's
		/// dictionary, so later changes to it are seen here; returns this for chaining.
		/// </summary>
		public EmptyAdSyncUser WithProperties(Dictionary<string, object> properties) {
			_properties = properties;
			return this;
		}
	}
}
