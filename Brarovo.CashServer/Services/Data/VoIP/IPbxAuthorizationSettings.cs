namespace Brarovo.CashServer.Services.Data.VoIP {
	///<summary>
	///Interface of PBX service authorization setting
	///</summary>
	public interface IPbxAuthorizationSettings {
		/// <summary>
		/// Логин
		/// </summary>
		string Login { get; }

		/// <summary>
		/// Пароль
		/// </summary>
		string Password { get; }
	}
}
