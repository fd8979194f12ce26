using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Server.Scripting {
	/// <summary>
	/// Контекст пользователя AD для выполнения операций с профилем пользователя.
	/// </summary>
	public class AdSyncUserContext {
		private readonly AdSyncUserBase usr;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AdSyncUserContext"/>.
		/// </summary>
		/// <param name="usr">Пользователь AD.</param>
		/// <param name="profile">Профиль пользователя.</param>
		/// <param name="newUser">Флаг нового пользователя.</param>
		public AdSyncUserContext(AdSyncUserBase usr, ServerUser profile, bool newUser)
			: this(usr, profile, newUser, null) {
		}
		/// <summary>
		/// Свойства пользователя, которые нужно установить.
		/// </summary>
		public Dictionary<string, Trinket> UserProperties { get; } = new Dictionary<string, Trinket>();

		/// <summary>
		/// Свойства коннекторов, которые нужно установить.
		/// </summary>
		public Dictionary<string, KeyValuePair<Trinket, Trinket>> ConnectorProperties { get; } =
			new Dictionary<string, KeyValuePair<Trinket, Trinket>>();

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AdSyncUserContext"/> с валидатором лицензии.
		/// </summary>
		/// <param name="usr">Пользователь AD.</param>
		/// <param name="profile">Профиль пользователя.</param>
		/// <param name="newUser">Флаг нового пользователя.</param>
		/// <param name="licenseValidatorOrNull">Валидатор лицензии для проверки ограничений.</param>
		public AdSyncUserContext(AdSyncUserBase usr, ServerUser profile, bool newUser, UserContextLicenseValidatorWrapper licenseValidatorOrNull) {
			// UpdateProfile reads usr and Profile, so both must be assigned before the call at the
			// end of this constructor.
			this.usr = usr;
			Profile = profile;
			NewUser = newUser;
			UpdatedUser = false;

			LicenseValidatorOrNull = licenseValidatorOrNull;

			// Runs on every construction, so the account's name, email and active state overwrite
			// the profile before any script function runs, and AD sign-in is switched on until a
			// script calls SetAdAuthenticate.
			UpdateProfile();
		}

		/// <summary>
		/// Получает валидатор лицензии или null если валидация не применяется.
		/// </summary>
		public UserContextLicenseValidatorWrapper LicenseValidatorOrNull { get; }

		/// <summary>
		/// Указывает, является ли пользователь новым.
		/// </summary>
		public bool NewUser { get; }

		/// <summary>
		/// Указывает, был ли обновлен профиль пользователя.
		/// </summary>
		public bool UpdatedUser { get; private set; }

		/// <summary>
		/// Обновляет информацию о профиле пользователя.
		/// </summary>
		private void UpdateProfile() {
			// With empty given name and surname this yields a single space, not an empty string.
			string name = usr.GivenName + " " + usr.Surname;
			// Only activity and full name count as an update; an email-only change leaves
			// UpdatedUser false.
			if (Profile.Active != usr.Active || Profile.FullName != name) {
				UpdatedUser = true;
			}

			Profile.Active = usr.Active;
			Profile.FullName = name;
			Profile.Email = usr.EmailAddress;
			Profile.AdSynced = true;
			Profile.AdAuthenticate = true;
		}

		/// <summary>
		/// Получает профиль пользователя.
		/// </summary>
		public ServerUser Profile { get; private set; }

		/// <summary>
		/// Устанавливает свойство пользователя.
		/// </summary>
		/// <param name="ts">Параметры свойства пользователя</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetUserProperty(IReadOnlyDictionary<string, Trinket> ts) {
			var property = ts["property"].ToNativeType().ToString();
			var value = ts["value"];
			// Only collected here; a later call with the same property name replaces the earlier
			// value.
			UserProperties[property] = value;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает свойство коннектора.
		/// </summary>
		/// <param name="ts">Параметры свойства коннектора</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetConnectorProperty(IReadOnlyDictionary<string, Trinket> ts) {
			var instance = TrinketConvert.ConvertToStringTrinket(ts["instance"]).Value;
			var connectorProperty = new KeyValuePair<Trinket, Trinket>(ts["username"], ts["password"]);

			ConnectorProperties[instance] = connectorProperty;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Получает тринкет со значением свойства пользователя.
		/// </summary>
		/// <param name="ts">Параметры свойства пользователя</param>
		/// <returns>Результат в виде стринг-тринкета</returns>
		internal StringTrinket GetStringTrinketForUserProperty(IReadOnlyDictionary<string, Trinket> ts) {
			var name = TrinketConvert.ConvertToStringTrinket(ts["name"]).Value;

			// The account's own attribute lookup wins; a public CLR property of the same name,
			// such as GivenName, is only consulted when that lookup returns null.
			var value = usr.GetProperty(name);
			if (value != null) {
				return StringTrinket.Create(value.ToString());
			}

			// Type.GetProperty matches the name case-sensitively, and an ambiguous or unknown name
			// falls through to an empty string.
			var propertyInfo = usr.GetType().GetProperty(name);
			if (propertyInfo != null) {
				return StringTrinket.Create(propertyInfo.GetValue(usr, null)?.ToString() ?? string.Empty);
			}

			return StringTrinket.Create(string.Empty);
		}

		/// <summary>
		/// Устанавливает уровень доступа пользователя.
		/// </summary>
		/// <param name="ts">Параметры уровня доступа</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetUserLevel(IReadOnlyDictionary<string, Trinket> ts) {
			var levelStr = TrinketConvert.ConvertToStringTrinket(ts["level"]).Value;

			// Convert string back to enum
			var level = (SharedAccessLevel)Enum.Parse(typeof(SharedAccessLevel), levelStr, true);
			// An unchanged level returns true without consulting the licence check, so reapplying
			// the current value never fails on a full licence.
			if (level == Profile.AccessLevel) {
				return BooleanTrinket.True;
			}

			if (LicenseValidatorOrNull != null && !LicenseValidatorOrNull.AccessLevelChecker(Profile, level)) {
				return BooleanTrinket.False;
			}

			Profile.AccessLevel = level;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает тип пользователя.
		/// </summary>
		/// <param name="ts">Параметры типа пользователя</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetUserType(IReadOnlyDictionary<string, Trinket> ts) {
			var typeStr = TrinketConvert.ConvertToStringTrinket(ts["type"]).Value;

			// Convert string back to enum
			var type = (SharedUserType)Enum.Parse(typeof(SharedUserType), typeStr, true);
			if (type ==
				Profile.Type) {
				return BooleanTrinket.True;
			}

			if (LicenseValidatorOrNull != null && !LicenseValidatorOrNull.TypeChecker((Profile), type)) {
				return BooleanTrinket.False;
			}

			Profile.Type = type;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает язык пользователя.
		/// </summary>
		/// <param name="ts">Параметры кода языка</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetLanguage(IReadOnlyDictionary<string, Trinket> ts) {
			// Stored lower-cased, so "EN" becomes "en"; group and culture are stored exactly as
			// given.
			Profile.Language = TrinketConvert.ConvertToStringTrinket(ts["code"]).Value.ToLower();
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает группу пользователя.
		/// </summary>
		/// <param name="ts">Параметры группы</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetGroup(IReadOnlyDictionary<string, Trinket> ts) {
			Profile.Group =
				TrinketConvert.ConvertToStringTrinket(ts["group"]).Value;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает статус активности пользователя.
		/// </summary>
		/// <param name="ts">Параметры статуса активности</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetActive(IReadOnlyDictionary<string, Trinket> ts) {
			// A value that cannot become a boolean returns false and changes nothing, rather than
			// throwing.
			if (!TrinketConvert.CanConvert<BooleanTrinket>(ts["active"])) {
				return BooleanTrinket.False;
			}

			var active = TrinketConvert.ConvertToBooleanTrinket(ts["active"]).Value;
			// No-op changes skip the licence check, as in SetUserLevel.
			if (active == Profile.Active) {
				return BooleanTrinket.True;
			}

			if (LicenseValidatorOrNull != null && !LicenseValidatorOrNull.ActivationChecker((Profile), active)) {
				return BooleanTrinket.False;
			}

			Profile.Active = active;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает флаг аутентификации через AD.
		/// </summary>
		/// <param name="ts">Параметры аутентификации</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetAdAuthenticate(IReadOnlyDictionary<string, Trinket> ts) {
			// Non-boolean input returns false and leaves the flag as UpdateProfile set it.
			if (!TrinketConvert.CanConvert<BooleanTrinket>(ts["authenticate"])) {
				return BooleanTrinket.False;
			}

			Profile.AdAuthenticate = TrinketConvert.ConvertToBooleanTrinket(ts["authenticate"]).Value;
			return BooleanTrinket.True;
		}

		/// <summary>
		/// Устанавливает культуру пользователя.
		/// </summary>
		/// <param name="ts">Параметры культуры</param>
		/// <returns>Тринкет-результат выполнения операции</returns>
		internal Trinket SetCulture(IReadOnlyDictionary<string, Trinket> ts) {
			Profile.Culture =
				TrinketConvert.ConvertToStringTrinket(ts["culture"]).Value;
			return BooleanTrinket.True;
		}
	}
}
