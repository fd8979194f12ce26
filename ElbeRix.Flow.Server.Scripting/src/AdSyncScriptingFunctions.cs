/*
 * Exposes the methods of one AdSyncUserContext to scripts as named native functions, each with a
 * signature string and a delegate that takes the arguments as a dictionary. The parameter names in
 * each signature must match the keys the context method reads, such as "property" and "value". All
 * state these calls change stays in the shared context.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Server.Scripting {
	/// <summary>
	/// Предоставляет набор функций для работы с пользовательскими данными в Active Directory.
	/// </summary>
	public class AdSyncScriptingFunctions : NativeFunctionCollection {
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AdSyncScriptingFunctions"/>.
		/// </summary>
		/// <param name="userContext">Контекст пользователя для выполнения операций.</param>
		public AdSyncScriptingFunctions(AdSyncUserContext userContext) {
			Register("SetUserProperty", "(property, value) => $void",
				new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetUserProperty));
			// The script name differs from the method: username and password are stored as a pair
			// under the instance name, replacing any earlier pair.
			Register("SetConnectorLogin", "(instance, username, password) => $void",
				new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetConnectorProperty));
			// Tries the user's GetProperty first, then a public property of that name, else
			// returns an empty string.
			Register("GetAdProperty", "(name) => $simple",
				new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.GetStringTrinketForUserProperty));
			// The level is parsed ignoring case, so "admin" matches Admin; an unchanged level
			// returns True without any license check.
			Register("SetUserLevel", "(level) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetUserLevel));
			Register("SetUserType", "(type) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetUserType));
			Register("SetLanguage", "(code) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetLanguage));
			Register("SetGroup", "(group) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetGroup));
			// Returns False when the argument cannot convert to a boolean.
			Register("SetActive", "(active) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetActive));
			Register("SetAdAuthenticate", "(authenticate) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetAdAuthenticate));
			Register("SetCulture", "(culture) => $void", new Func<IReadOnlyDictionary<string, Trinket>, Trinket>(userContext.SetCulture));
		}
	}
}
