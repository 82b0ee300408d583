/*
 * Declares the contract for a wizard model that opens a cafe session. It extends the shared
 * cafe-session wizard contract with a cash register, pay-in numpad input, a starting cash amount
 * and an X-report.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IOpenCafeSessionWizardModel : ICafeSessionWizardModel, IDisposable
	{
		IMoneyValueInputModel PayInNumpadState { get; }
		IUser AuthReportUser { get; set; }
		ICashRegister CashRegister { get; }
		bool IsCashRegisterVirtual { get; }
		bool IsFiscalChequeBeforePayment { get; }
		decimal StartBookCash { get; }
		string StepTitle { get; }
		XElement XReportMarkup { get; set; }
		bool GoBackOnFinish { get; set; }
	}
}
