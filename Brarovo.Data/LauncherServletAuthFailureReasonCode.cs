using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Причина ошибки аутентификации/авторизации
	/// </summary> 
	[DataClass("LauncherServletAuthFailureReasonCode")]
    public enum LauncherServletAuthFailureReasonCode
    {
		/// <summary> Терминал не зарегистрирован </summary> 
		TERMINAL_NOT_REGISTERED = 0,
		/// <summary> Терминал заблокирован </summary> 
		TERMINAL_LOCKED = 1,
		/// <summary> Неверные пользователь/пароль </summary> 
		LOGIN_OR_PASSWORD_INCORRECT = 2,
		/// <summary> Неверный токен терминала </summary> 
		TERMINAL_TOKEN_INVALID = 3,
	}
}
