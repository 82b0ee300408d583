/*
 * Forwards the cash server's cheque, cash-movement, report and session hooks to a plugin's remote
 * cheque task processor. Every hook wraps the progress-bar callback in a PluginViewManager, which
 * is disposed when the call returns or throws. It uses a fresh Projector to turn the server's
 * device and user into API objects and then calls the matching plugin method. The before-cheque
 * and before-correction hooks read the plugin's answer and write it back onto the server's task in
 * place. The hooks that run after a cheque or a correction do nothing. The only state is what the
 * constructor stores.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using AgentTasksExtensions = IxteMex.Api.V10Preview1.Extensions.AgentTasksExtensions;
using CashRegisterExtensions = Brarovo.CashServer.Services.Extensions.CashRegisterExtensions;
using OrganizationDetailsInfoExtensions = Brarovo.CashServer.Services.Extensions.OrganizationDetailsInfoExtensions;
using AgentTasks = Brarovo.CashServer.Services.Data.AgentTasks;

namespace IxteMex.Api.V10Preview1.Device {
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
	{
		/// <summary>
		/// Used only to record when a plugin replaces a task's sales or fiscal tag collection.
		/// </summary>
		private readonly ILog log;
		private readonly IPluginHost plugin;
		/// <summary>
		/// Remote processor that receives every hook forwarded by this wrapper.
		/// </summary>
		private readonly IRemotableChequeTaskProcessor chequeTaskProcessor;

		/// <summary>
		/// The plugin name, the processor and the plugin host must be non-null; the log is stored
		/// as given.
		/// </summary>
		public ChequeTaskProcessorWrapper(string pluginName, IRemotableChequeTaskProcessor chequeTaskProcessor, ILog log, IPluginHost plugin)
		{
			if (pluginName == null) throw new ArgumentNullException("pluginName");
			if (chequeTaskProcessor == null) throw new ArgumentNullException("chequeTaskProcessor");
			if (plugin == null) throw new ArgumentNullException("plugin");

			PluginName = pluginName;
			// Read once here, so the property keeps the value the processor reported at
			// construction.
			IsPrimary = chequeTaskProcessor.IsPrimary;
			this.chequeTaskProcessor = chequeTaskProcessor;
			this.log = log;
			this.plugin = plugin;
		}

		public string PluginName { get; }

		public bool IsPrimary { get; }

		public void BeforePayIn(ICashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				var user = projector.CreateFrom(cashier);
				chequeTaskProcessor.BeforePayIn(cashRegister, sumToPayIn, isCloseSession, user, pluginViewManager);
			}
		}

		/// <summary>
		/// The sum is passed by ref through to the plugin, so an amount the plugin changes reaches
		/// the caller. For example, 500 requested might come back as 300.
		/// </summary>
		public void BeforePayOut(ICashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				var user = projector.CreateFrom(cashier);
				chequeTaskProcessor.BeforePayOut(cashRegister, availableSum, ref sumToPayOut, isCloseSession, user, pluginViewManager);
			}
		}

		/// <summary>
		/// Changes chequeTask and chequeExtensions in place from the plugin's answer. The plugin
		/// itself works on the API copies made by ConvertToApi. A null answer leaves both
		/// unchanged.
		/// </summary>
		public void BeforeDoCheckAction(ChequeTask chequeTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false)) {
				var beforeDoCheckAction = chequeTaskProcessor.BeforeDoChequeAction(chequeTask.ConvertToApi(), new Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), pluginViewManager);
				if (beforeDoCheckAction != null) {
					// A null or empty name means no change. A plugin that returns "" keeps the
					// current cashier.
					if (!String.IsNullOrEmpty(beforeDoCheckAction.CashierName)) {
						chequeTask.CashierName = beforeDoCheckAction.CashierName;
					}
					if (!String.IsNullOrEmpty(beforeDoCheckAction.CustomerTin)) {
						// The customer details are replaced by what CopyWithNewCode builds from
						// the current details and the returned TIN.
						chequeTask.CustomerDetailsInfo = OrganizationDetailsInfoExtensions.CopyWithNewCode(chequeTask.CustomerDetailsInfo, beforeDoCheckAction.CustomerTin);
					}

					// Markup entries are appended after any already present, in the plugin's
					// order; a null or empty list adds nothing.
					if (beforeDoCheckAction.BeforeCheque != null && beforeDoCheckAction.BeforeCheque.Count != 0) {
						beforeDoCheckAction.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
					}
					if (beforeDoCheckAction.AfterCheque != null && beforeDoCheckAction.AfterCheque.Count != 0) {
						beforeDoCheckAction.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
					}

					// Any non-null list replaces all sales, even an empty one. For example, with 3
					// sales and an empty answer, the log reads "3 items with 0 items" and the task
					// is left with no sales.
					if (beforeDoCheckAction.Sales != null) {
						log.Info($"Replacing sales collection of {chequeTask.Sales.Count} items with {beforeDoCheckAction.Sales.Count} items.");
						chequeTask.Sales.Clear();
						chequeTask.Sales.AddRange(beforeDoCheckAction.Sales.Select(i => i.ConvertToBrarovo()));
					}
					if (beforeDoCheckAction.FiscalTags != null) {
						// The task's tag collection may be null, so the logged count falls back to
						// 0; the whole collection is then swapped for the converted one.
						log.Info($"Replacing FiscalTags collection of {chequeTask.FiscalTags?.Count ?? 0} items with {beforeDoCheckAction.FiscalTags.Count} items.");
						chequeTask.FiscalTags = beforeDoCheckAction.FiscalTags.ConvertToBrarovo();
					}
				}
			}
		}

		/// <summary>
		/// The cash rest goes to the plugin unchanged, with the projected register and user.
		/// </summary>
		public void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				var user = projector.CreateFrom(authUser);
				chequeTaskProcessor.BeforeZReport(cashRegister, cashRest, user, pluginViewManager);
			}
		}

		public void BeforeXReport(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				var user = projector.CreateFrom(authUser);
				chequeTaskProcessor.BeforeXReport(cashRegister, user, pluginViewManager);
			}
		}

		public void BeforeOpenSession(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				var user = projector.CreateFrom(authUser);
				chequeTaskProcessor.BeforeOpenSession(cashRegister, user, pluginViewManager);
			}
		}

		/// <summary>
		/// Follows the cheque hook, but chequeExtensions is neither passed nor changed. Only the
		/// cashier, the customer TIN and the sales are written back.
		/// </summary>
		public void BeforeDoFfd11CorrectionAction(
			AgentTasks.Ffd11CorrectionTask correctionTask,
			ICashRegister device,
			CashRegisterChequeExtensions chequeExtensions,
			Action<string> changeProgressBarMessage
		)
		{
			// Checked before the view manager is created or the plugin is called.
			if (correctionTask == null) throw new ArgumentNullException("correctionTask");

			// The plugin is called for every correction task, as V10's wrapper calls its own (002's
			// ChequeTaskProcessorHelper, which would pick the tasks by operation kind, is not built).

			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false)) 
			{
				var projector = new Projector();
				// The correction task is handed to the plugin's payment-order correction hook.
				var beforeDoCheckAction = chequeTaskProcessor.BeforeDoFfd11CorrectionOnPaymentOrderAction(
					correctionTask.ConvertToApi(),
					projector.CreateFrom(device), 
					pluginViewManager
				);

				// A null answer leaves the correction task untouched.
				if (beforeDoCheckAction == null) {
					return;
				}

				if (!String.IsNullOrEmpty(beforeDoCheckAction.CashierName)) {
					correctionTask.CashierName = beforeDoCheckAction.CashierName;
				}
				if (!String.IsNullOrEmpty(beforeDoCheckAction.CustomerTin)) {
					correctionTask.CustomerDetailsInfo = OrganizationDetailsInfoExtensions
						.CopyWithNewCode(correctionTask.CustomerDetailsInfo, beforeDoCheckAction.CustomerTin);
				}

				// Same rule as for cheques: a non-null list, even an empty one, replaces every
				// sale.
				if (beforeDoCheckAction.Sales != null) {
					log.Info($"Replacing sales collection of {correctionTask.Sales.Count} items with {beforeDoCheckAction.Sales.Count} items.");
					correctionTask.Sales.Clear();
					correctionTask.Sales.AddRange(beforeDoCheckAction.Sales.Select(i => i.ConvertToBrarovo()));
				}
			}
		}

		/// <summary>
		/// The server's post result is converted to the API form before it reaches the plugin.
		/// </summary>
		public void AfterZReport(ICashRegister device, AgentPostResult result, IUser authUser, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				var user = projector.CreateFrom(authUser);
				chequeTaskProcessor.AfterZReport(cashRegister, result.ConvertToApi(), user, pluginViewManager);
			}
		}

		/// <summary>
		/// Unlike the Z-report hook, no user is passed.
		/// </summary>
		public void AfterXReport(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				chequeTaskProcessor.AfterXReport(cashRegister, result.ConvertToApi(), pluginViewManager);
			}
		}

		/// <summary>
		/// The paid-in sum and the converted result are passed on; nothing comes back.
		/// </summary>
		public void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				chequeTaskProcessor.AfterPayIn(cashRegister, sum, result.ConvertToApi(), pluginViewManager);
			}
		}

		/// <summary>
		/// The paid-out sum and the converted result are passed on; nothing comes back.
		/// </summary>
		public void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				chequeTaskProcessor.AfterPayOut(cashRegister, sum, result.ConvertToApi(), pluginViewManager);
			}
		}

		/// <summary>
		/// The plugin receives the converted post result of the opened session.
		/// </summary>
		public void AfterOpenSession(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
		{
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				var cashRegister = projector.CreateFrom(device);
				chequeTaskProcessor.AfterOpenSession(cashRegister, result.ConvertToApi(), pluginViewManager);
			}
		}

		/// <summary>
		/// The preview's cheque task processor has no hook after a cheque (as V9's and V10's): a printed
		/// cheque is not passed to the plugin.
		/// </summary>
		public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// ignore
		}

		/// <summary>
		/// Does nothing, in the same way as AfterDoCheckAction.
		/// </summary>
		public void AfterDoFfd11CorrectionAction(AgentTasks.Ffd11CorrectionTask correctionTask, AgentPostResult result, ICashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// ignore
		}
	}
}
