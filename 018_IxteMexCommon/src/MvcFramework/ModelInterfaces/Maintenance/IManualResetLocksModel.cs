using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Maintenance
{
	/// <summary>
	/// Модель блокировок
	/// </summary>
	public interface IManualResetLocksModel
	{
		/// <summary>
		/// Список записей "терминал - блокировки"
		/// </summary>
		IList<ITerminalLocksModel> Items { get; }

		/// <summary>
		/// Локальный терминал
		/// </summary>
		ITerminal LocalTerminal { get; }
	}
}
