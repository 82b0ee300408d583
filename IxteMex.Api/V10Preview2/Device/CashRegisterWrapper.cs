/*
 * Adapts a remotable plugin cash register to the cash server's device interface. Most operations
 * convert the incoming task and cashier to API types, call the device inside SafeExecute, and
 * convert the answer back with ConvertToBrarovo stamped with this wrapper's DeviceId. Operations
 * that report progress create a PluginViewManager around the caller's message callback, disposed
 * when the method returns. FFD operations check IsFfdInterfaceSuppored inside the delegate.
 * SearchSettings and ConfigureSettings instead check IsAutoSearchCashRegister up front and do not
 * use SafeExecute.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10::IxteMex.Api.Devices;
using IxteMex.Api.Devices;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using DeviceData = Brarovo.CashServer.Services.Data.Device;
using AutosearchDeviceSettingsTask = Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask;
using ConfigureDeviceSettingsTask = Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
	{
		/// <summary>
		/// The device that every operation here is forwarded to.
		/// </summary>
		private readonly IRemotableCashRegister cashRegister;
		/// <summary>
		/// Plugin host handed to the OperationServiceInternal that DoCheque opens; no other method
		/// reads it.
		/// </summary>
		private readonly Ipc.IPluginHost plugin;

		public CashRegisterWrapper(IRemotableCashRegister cashRegister, Guid deviceId, string factoryCode, Ipc.IPluginHost plugin) : base(cashRegister, deviceId, factoryCode)
		{
			// The base constructor runs before these checks, so it receives cashRegister even when
			// that is null.
			cashRegister.AssertArgumentNotNull("cashRegister");
			plugin.AssertArgumentNotNull("plugin");
			this.cashRegister = cashRegister;
			this.plugin = plugin;
		}

		/// <summary>
		/// Checks run in order: chequeTask, then OperationId, then token. The task is converted
		/// before any disposable is created, so a failed check or conversion leaves nothing to
		/// dispose.
		/// </summary>
		public CashRegisterResult DoCheque(ChequeTask chequeTask, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			chequeTask.AssertArgumentNotNull("chequeTask");
			if (!chequeTask.OperationId.HasValue)
			{
				throw new ArgumentNullException("OperationId");
			}

			token.AssertArgumentNotNull("token");
			var apiTask = chequeTask.ConvertToApi();
			// The view manager, the data context built from the cheque's OperationId and the
			// operation service are all declared with using var. They stay alive for the whole
			// device call and are disposed in reverse order once SafeExecute returns or throws.
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			using var apiContext = PluginOperationDataContext.CreateInObsoleteWay(chequeTask.OperationId.Value);
			using var operationService = new OperationServiceInternal(plugin, ExtensionPoints.DoCheque, token);
			// Only the converted task and the view manager are passed to the device; the context
			// and operation service are held open around the call, not handed to it.
			return SafeExecute(() =>
				cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult GetCashRegisterData()
		{
			return SafeExecute(() =>
				cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			// One projector converts both the session and the cashier here, whereas the other
			// methods build a fresh projector inside the call.
			var projector = new Data.Projector();
			return SafeExecute(() =>
				cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		public DeviceData.CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
		{
			// There is no progress callback here, so no view manager is created.
			return SafeExecute(() =>
				cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoXReport(XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.DoXReport(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult PrintText(PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.PrintText(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.DoOpenSession(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoPayIn(PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.DoPayIn(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.DoPayOut(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			// The device call returns nothing, so only SafeExecute's own outcome reaches the
			// caller.
			SafeExecute(() =>
				cashRegister.OpenDrawer(new Data.Projector().CreateFrom(cashier), viewManager));
		}

		public CashDrawerResult IsDrawerOpened()
		{
			// The single value the device reports fills two fields of the result.
			var result = SafeExecute(() =>
				cashRegister.IsDrawerOpened());
			// The other fields are this agent's id from the cash server config, the current time
			// as Unix milliseconds, the machine name, the wrapper's DeviceId, and fixed null and
			// boolean values.
			return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, DeviceId, result, result);
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			SafeExecute(() =>
				cashRegister.CustomerDisplayIdle(timeToIdle));
		}

		public void CustomerDisplayText(CustomerDisplayTextTask task)
		{
			task.AssertArgumentNotNull("task");
			// Conversion happens before SafeExecute, so a conversion error is thrown outside that
			// call.
			var apiTask = task.ConvertToApi();
			SafeExecute(() =>
				cashRegister.CustomerDisplayText(apiTask));
		}

		public CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage)
		{
			billTask.AssertArgumentNotNull("billTask");
			// As in CustomerDisplayText, the task is converted before the view manager exists and
			// outside SafeExecute.
			var apiTask = billTask.ConvertToApi();
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
		}

		public QueryInfoResult GetQueryInfo()
		{
			return SafeExecute(() =>
				cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
		}

		public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			task.AssertArgumentNotNull("task");
			var apiTask = task.ConvertToApi();
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			// The support check sits inside the delegate, so an unsupported register raises
			// NotSupportedException from within SafeExecute. By then the task has already been
			// converted and the view manager created.
			SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
				{
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				}

				cashRegister.DoFfd10Correction(apiTask, new Data.Projector().CreateFrom(cashier), viewManager);
			});
		}

		public CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			task.AssertArgumentNotNull("task");
			var apiTask = task.ConvertToApi();
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			// Same shape as DoFfd10Correction, but the device result is converted and returned.
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
				{
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				}

				return cashRegister.DoFfd11Correction(apiTask, new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId);
			});
		}

		public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using var viewManager = new PluginViewManager(changeProgressBarMessage);
			return SafeExecute(() =>
				cashRegister.DirectIo(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
		}

		/// <summary>
		/// Unlike the other operations, this bypasses SafeExecute. The support check comes first,
		/// so a register without autosearch throws NotSupportedException even for a task of the
		/// wrong type.
		/// </summary>
		public override AgentPostResult SearchSettings(AgentTask task)
		{
			if (!cashRegister.IsAutoSearchCashRegister())
			{
				throw new NotSupportedException("Interface IAutosearchDevice not supported");
			}

			if (!(task is AutosearchDeviceSettingsTask searchTask))
			{
				throw new ArgumentException("Task is not autosearch device settings task");
			}

			// The result is stamped with the task's DeviceId, or Guid.Empty when the task has
			// none, rather than with this wrapper's DeviceId.
			return cashRegister.SearchSettings(searchTask.ConvertToApi()).ConvertToBrarovo(task.DeviceId ?? Guid.Empty);
		}

		/// <summary>
		/// Follows the same order and rules as SearchSettings, but for configure tasks.
		/// </summary>
		public override AgentPostResult ConfigureSettings(AgentTask task)
		{
			if (!cashRegister.IsAutoSearchCashRegister())
			{
				throw new NotSupportedException("Interface IAutosearchDevice not supported");
			}

			if (!(task is ConfigureDeviceSettingsTask configureTask))
			{
				throw new ArgumentException("Task is not configure device settings task");
			}

			return cashRegister.ConfigureSettings(configureTask.ConvertToApi()).ConvertToBrarovo(task.DeviceId ?? Guid.Empty);
		}

		public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
		{
			// No view manager is created here; the marking check takes only the converted task and
			// cashier.
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
				{
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				}

				return cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
			});
		}

		public FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier)
		{
			// Same shape as CheckFfd12Marking: the support check runs first inside the delegate,
			// then the fiscal tags are read and converted.
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
				{
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				}

				return cashRegister.GetDocumentFiscalTags(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
			});
		}

		/// <param name="existingDriverParametersId">May be null: the data factory then makes a new id.</param>
		public DeviceData.ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
		{
			// The plugin reports its capabilities (as V10's wrapper); the device id and the parameters id are supplied here.
			var p = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
			// The arguments are positional and many are booleans, so their order must match the
			// data factory's parameter list exactly. The device id is this wrapper's, and
			// existingDriverParametersId goes in between IsCustomDuplicateCheckSupported and
			// IsBuyChequeSupported.
			return Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
				DeviceId, p.Font0Width, p.Font1Width, p.Font2Width, p.PageWidth, p.PageHeight, p.Dpi,
				p.MarginLeft, p.MarginRight, p.MarginTop, p.MarginBottom,
				p.CanPrintText, p.CanPrintBarcode, p.CanPrintLogo, p.CanPrintQRCode, p.CanPrintImage, p.CanUseFontSizes,
				p.ZeroCashOnClose, p.IsCancellationSupported, p.IsBillTaskSupported, p.NeedToCheckBillNumber,
				p.IsRegisterStatusSupported, p.PrintNonFiscalPrepayCheque, p.PrintDetailedChequeWithPrepay,
				p.IsCustomDuplicateCheckSupported, existingDriverParametersId,
				p.IsBuyChequeSupported, p.IsMultipleMarkingCodesPerUnitSupported);
		}
	}
}
