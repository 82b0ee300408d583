using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Plugins {
	/// <summary>
	/// Тип версии внешнего модуля (плагина)
	/// </summary>
	internal enum ApiVersion {
		/// <summary>
		/// No marks a built-in module, so none of the versioned plugin methods apply to it.
		/// </summary>
		No, //обычный (не внешний) модуль
		V4,
		V5,
		V6
	}

	/// <summary>
	/// Интерфейс обратной связи от модуля к ядру системы
	/// </summary>
	public interface IExternalChequeTaskProcessor {
		/// <summary>
		/// Before-hooks run ahead of the device operation; after-hooks receive the AgentPostResult,
		/// so they can see whether the operation succeeded.
		/// </summary>
		void BeforeDoCheckAction(ChequeTask chequeTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions);
		void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser);
		void BeforeXReport(ICashRegister device, IUser authUser);
		void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device);
		void AfterZReport(ICashRegister device, AgentPostResult result, IUser authUser);
		void AfterXReport(ICashRegister device, AgentPostResult result);
		void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result);
		void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result);
	}

	/// <summary>
	/// Интерфейс обратной связи от модуля к ядру системы, предоставляющий возможность 
	/// изменять параметры внесения и выдачи 
	/// </summary>
	public interface IExternalEditableChequeTaskProcessor : IExternalChequeTaskProcessor {
		/// <summary>
		/// sum is passed by ref, so the module can change the amount actually paid in.
		/// </summary>
		void BeforePayIn(ICashRegister device, ref decimal sum, bool isCloseSession, IUser cashier);
		void BeforePayOut(ICashRegister device, ref decimal sum, IUser cashier);
		/// <summary>
		/// operationSum stays read-only while estimatedSum may be replaced by the module.
		/// </summary>
		void BeforePayOutSessionClosed(ICashRegister device, decimal opeationSum, ref decimal estimatedSum, IUser cashier);
	}

	/// <summary>
	/// Интерфейс обратной связи от модуля к ядру системы, предоставляющий только 
	/// информацию о параметрах внесения и выдачи
	/// </summary>
	public interface IExternalReadonlyChequeTaskProcessor : IExternalChequeTaskProcessor {
		/// <summary>
		/// Same hooks as the editable variant, but the sum is passed by value, so a module cannot
		/// change it.
		/// </summary>
		void BeforePayIn(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier);
		void BeforePayOut(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier);
	}
}
