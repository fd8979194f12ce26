using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.Scripting {
	/// <summary>
	/// Обёртка для валидации лицензии пользователя через делегаты.
	/// </summary>
	public class UserContextLicenseValidatorWrapper {
		/// <summary>
		/// Called once per check, so every check sees the user list at that moment instead of a
		/// snapshot taken at construction.
		/// </summary>
		private readonly Func<IReadOnlyList<ServerUser>> currentUsersFunc;
		private readonly Func<ServerUser, SharedAccessLevel, IReadOnlyList<ServerUser>, bool> accessLevelCheckerFunc;
		private readonly Func<ServerUser, SharedUserType, IReadOnlyList<ServerUser>, bool> typeCheckerFunc;
		private readonly Func<ServerUser, bool, IReadOnlyList<ServerUser>, bool> activationCheckerFunc;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="UserContextLicenseValidatorWrapper"/>.
		/// </summary>
		/// <param name="activationCheckerFunc">Функция проверки активации пользователя.</param>
		/// <param name="typeCheckerFunc">Функция проверки типа пользователя.</param>
		/// <param name="accessLevelCheckerFunc">Функция проверки уровня доступа.</param>
		/// <param name="currentUsersFunc">Функция получения списка текущих пользователей.</param>
		public UserContextLicenseValidatorWrapper(Func<ServerUser, bool, IReadOnlyList<ServerUser>, bool> activationCheckerFunc,
			Func<ServerUser, SharedUserType, IReadOnlyList<ServerUser>, bool> typeCheckerFunc,
			Func<ServerUser, SharedAccessLevel, IReadOnlyList<ServerUser>, bool> accessLevelCheckerFunc,
			Func<IReadOnlyList<ServerUser>> currentUsersFunc) {
			this.activationCheckerFunc = activationCheckerFunc;
			this.typeCheckerFunc = typeCheckerFunc;
			this.accessLevelCheckerFunc = accessLevelCheckerFunc;
			this.currentUsersFunc = currentUsersFunc;
		}

		/// <summary>
		/// Проверяет возможность изменения уровня доступа пользователя.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="newAccessLevel">Новый уровень доступа.</param>
		/// <returns>True, если изменение разрешено; иначе False.</returns>
		public bool AccessLevelChecker(ServerUser user, SharedAccessLevel newAccessLevel) {
			// The list passed is the current one; the change has not yet been applied to the
			// profile when the check runs.
			return accessLevelCheckerFunc(user, newAccessLevel, currentUsersFunc());
		}

		/// <summary>
		/// Проверяет возможность изменения типа пользователя.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="newType">Новый тип пользователя.</param>
		/// <returns>True, если изменение разрешено; иначе False.</returns>
		public bool TypeChecker(ServerUser user, SharedUserType newType) {
			return typeCheckerFunc(user, newType, currentUsersFunc());
		}

		/// <summary>
		/// Проверяет возможность изменения статуса активации пользователя.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="newActivation">Новый статус активности.</param>
		/// <returns>True, если изменение разрешено; иначе False.</returns>
		public bool ActivationChecker(ServerUser user, bool newActivation) {
			return activationCheckerFunc(user, newActivation, currentUsersFunc());
		}
	}
}
