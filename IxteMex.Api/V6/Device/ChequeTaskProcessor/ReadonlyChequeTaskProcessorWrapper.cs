/*
 * Wraps a plugin that only observes pay operations, leaving IsPrimary false as inherited. It
 * forwards the pay-in and pay-out before-hooks with the session-close flag. All other hooks come
 * unchanged from the base wrapper.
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
	internal sealed class ReadonlyChequeTaskProcessorWrapper : ChequeTaskProcessorWrapper
	{
		private readonly IReadonlyChequeTaskProcessor readonlyChequeTaskProcessor;

		public ReadonlyChequeTaskProcessorWrapper(string pluginName, IReadonlyChequeTaskProcessor readonlyChequeTaskProcessor)
			: base(pluginName, readonlyChequeTaskProcessor)
		{
			if (readonlyChequeTaskProcessor == null) throw new ArgumentNullException(nameof(readonlyChequeTaskProcessor));
			this.readonlyChequeTaskProcessor = readonlyChequeTaskProcessor;
		}

		public override void BeforePayIn(CashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				readonlyChequeTaskProcessor.BeforePayIn(new CashRegisterV6().CreateFrom(device), sumToPayIn, isCloseSession, new UserV6().CreateFrom(cashier), viewManager);
			}
		}

		/// <summary>
		/// Although the amount arrives by ref, it is passed to the plugin by value, so the caller's
		/// payout never changes. The available sum is not forwarded at all.
		/// </summary>
		public override void BeforePayOut(CashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				// The plugin gets the session-close flag itself and calls the same method in both
				// cases, where the editable wrapper branches on it.
				readonlyChequeTaskProcessor.BeforePayOut(new CashRegisterV6().CreateFrom(device), sumToPayOut, isCloseSession, new UserV6().CreateFrom(cashier), viewManager);
			}
		}
	}
}
