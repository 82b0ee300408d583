/*
 * Wraps a plugin that may edit pay operations and marks itself as primary. Pay-in is forwarded
 * with the session-close flag. Pay-out is sent to one of two plugin methods depending on whether
 * the session is closing. Only the closing path lets the plugin change the payout amount seen by
 * the caller.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor;
using CashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using CashRegisterV6 = IxteMex.Api.V6.Data.Projector;
using UserV6 = IxteMex.Api.V6.Data.Projector;

namespace IxteMex.Api.V6.Device.ChequeTaskProcessor
{
	internal sealed class EditableChequeTaskProcessorWrapper : ChequeTaskProcessorWrapper
	{
		private readonly IEditableChequeTaskProcessor editableChequeTaskProcessor;

		public EditableChequeTaskProcessorWrapper(string pluginName, IEditableChequeTaskProcessor editableChequeTaskProcessor)
			: base(pluginName, editableChequeTaskProcessor)
		{
			if (editableChequeTaskProcessor == null) throw new ArgumentNullException(nameof(editableChequeTaskProcessor));
			this.editableChequeTaskProcessor = editableChequeTaskProcessor;
		}

		/// <summary>
		/// Overrides the base value of false; the read-only wrapper keeps false.
		/// </summary>
		public override bool IsPrimary => true;

		public override void BeforePayIn(CashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				editableChequeTaskProcessor.BeforePayIn(new CashRegisterV6().CreateFrom(device), sumToPayIn, isCloseSession, new UserV6().CreateFrom(cashier), viewManager);
			}
		}

		public override void BeforePayOut(CashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				// When closing a session, the plugin gets the available sum and the amount by ref.
				// For example, with 1000 available it can set the payout to 800, and the caller
				// then sees 800.
				if (isCloseSession)
				{
					editableChequeTaskProcessor.BeforePayOutSessionClosed(new CashRegisterV6().CreateFrom(device), availableSum, ref sumToPayOut, new UserV6().CreateFrom(cashier), viewManager);
				}
				else
				{
					// Outside session close the amount is passed by value, so any change the
					// plugin makes is not returned to the caller.
					editableChequeTaskProcessor.BeforePayOut(new CashRegisterV6().CreateFrom(device), sumToPayOut, new UserV6().CreateFrom(cashier), viewManager);
				}
			}
		}
	}
}
