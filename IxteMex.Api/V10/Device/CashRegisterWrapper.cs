/*
 * Adapts one remotable cash register to the cash server's ICashRegisterWrapper operations. Most
 * operations convert server tasks and users to plugin API types (ConvertToApi,
 * Projector.CreateFrom), call the device inside SafeExecute from the DeviceWrapper base, and
 * convert the reply back with ConvertToBrarovo tagged with DeviceId. Operations that report
 * progress wrap changeProgressBarMessage in a PluginViewManager, hand it to the device and dispose
 * it when the call returns. The correction, marking-check and fiscal-tag calls first test
 * IsFfdInterfaceSuppored, and settings search and configuration test IsAutoSearchCashRegister,
 * throwing NotSupportedException when the device lacks the interface.
 */
using Brarovo.Data;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using SelfSettingsTask = Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask;
using ConfigureSelfSettingsTask = Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V10.Device
{
	internal sealed class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
	{
		private readonly IRemotableCashRegister cashRegister;
		/// <summary>
		/// Only DoCheque uses the plugin host, to build its OperationServiceInternal.
		/// </summary>
		private readonly IPluginHost plugin;

		/// <summary>
		/// The base constructor runs before these null checks, so it receives cashRegister before
		/// it is tested here.
		/// </summary>
		public CashRegisterWrapper(IRemotableCashRegister cashRegister, Guid deviceId, string factoryCode, IPluginHost plugin) : base(cashRegister, deviceId, factoryCode)
		{
			if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
			if (plugin == null) throw new ArgumentNullException(nameof(plugin));
			this.cashRegister = cashRegister;
			this.plugin = plugin;
		}

		/// <summary>
		/// Requires the task, its OperationId and the lock token. It then opens a view manager, a
		/// plugin operation data context keyed by OperationId, and an OperationServiceInternal for
		/// the DoCheque extension point holding the token. All three stay open while the device
		/// prints and are disposed innermost first once SafeExecute returns.
		/// </summary>
		public CashRegisterResult DoCheque(
			ChequeTask chequeTask,
			Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token,
			Action<string> changeProgressBarMessage)
		{
			if (chequeTask == null) throw new ArgumentNullException(nameof(chequeTask));
			// OperationId must have a value because the data context below is created from it. The
			// exception's parameter name is just "OperationId".
			if (!chequeTask.OperationId.HasValue) throw new ArgumentNullException(nameof(chequeTask.OperationId));
			if (token == null) throw new ArgumentNullException(nameof(token));
			// The conversion runs before the using blocks and outside SafeExecute, so a failure
			// here is not handled by SafeExecute and no context gets created.
			var apiTask = chequeTask.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var apiContext = PluginOperationDataContext.CreateInObsoleteWay(chequeTask.OperationId.Value))
			using (var operationService = new OperationServiceInternal(plugin, ExtensionPoints.DoCheque, token))
				return SafeExecute(() =>
					cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult GetCashRegisterData()
		{
			return SafeExecute(() =>
			{
				var devResult = cashRegister.GetCashRegisterData();
				var result = devResult.ConvertToBrarovo(DeviceId);
				return result;
			});
		}

		public CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// One Projector converts both the cafe session and the cashier for this call.
				var projector = new Projector();
				return SafeExecute(() => cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(),
					projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
		{
			return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}

		/// <summary>
		/// As in the other cashier operations, the task conversion and cashier projection run
		/// inside the SafeExecute lambda, so their failures take the same path as device errors.
		/// </summary>
		public CashRegisterResult DoXReport(XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoXReport(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult PrintText(PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.PrintText(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoOpenSession(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoPayIn(PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoPayIn(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoPayOut(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		/// <summary>
		/// The device call returns nothing, so there is no result to convert back.
		/// </summary>
		public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				SafeExecute(() => cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager));
			}
		}

		/// <summary>
		/// The drawer result is built locally from the cash server config's AgentId, the current
		/// time as Unix milliseconds and this machine's name. The device's answer fills both of the
		/// last two constructor arguments.
		/// </summary>
		public CashDrawerResult IsDrawerOpened()
		{
			// Only the device query runs inside SafeExecute. Reading the config and building the
			// result happen outside it.
			var devResult = SafeExecute(() => cashRegister.IsDrawerOpened());
			var srvClockService = Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CashServerConfig;
			var result = new CashDrawerResult(
				srvClockService.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Environment.MachineName,
				null,
				true,
				null,
				false,
				DeviceId,
				devResult,
				devResult);
			return result;
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
		}

		public void CustomerDisplayText(CustomerDisplayTextTask task)
		{
			if (task == null) throw new ArgumentNullException(nameof(task));
			// As in DoCheque, DoBillCheque and the correction calls, the null check and conversion
			// happen before SafeExecute.
			var apiTask = task.ConvertToApi();
			SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
		}

		/// <summary>
		/// No cashier is projected here. The device gets only the converted bill task and the view
		/// manager.
		/// </summary>
		public CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage)
		{
			if (billTask == null) throw new ArgumentNullException(nameof(billTask));
			var apiTask = billTask.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public QueryInfoResult GetQueryInfo()
		{
			return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
		}

		/// <summary>
		/// Unlike DoFfd11Correction, nothing is returned, so the caller gets no converted device
		/// result.
		/// </summary>
		public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (task == null) throw new ArgumentNullException(nameof(task));
			var apiTask = task.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				SafeExecute(() =>
				{
					// The capability check runs inside SafeExecute, so a device without the
					// interface throws its NotSupportedException inside the same lambda as the
					// device call.
					if (!cashRegister.IsFfdInterfaceSuppored())
						throw new NotSupportedException("IFfdCashRegister interface not supported");
					cashRegister.DoFfd10Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
				});
			}
		}

		public CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (task == null) throw new ArgumentNullException(nameof(task));
			var apiTask = task.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() =>
				{
					if (!cashRegister.IsFfdInterfaceSuppored())
						throw new NotSupportedException("IFfdCashRegister interface not supported");
					return cashRegister.DoFfd11Correction(apiTask, new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId);
				});
			}
		}


		public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DirectIo(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		/// <summary>
		/// Overrides the base search. It needs IsAutoSearchCashRegister and an
		/// AutosearchDeviceSettingsTask (aliased SelfSettingsTask), and it calls the device
		/// directly rather than through SafeExecute.
		/// </summary>
		public override Brarovo.Data.AgentPostResult SearchSettings(Brarovo.Data.AgentTask task)
		{
			if (!cashRegister.IsAutoSearchCashRegister())
				throw new NotSupportedException("Interface IAutosearchDevice not supported");
			// A null or differently typed task throws ArgumentException before the device is
			// called. A task whose DeviceId is null gets its result tagged with Guid.Empty.
			return cashRegister.SearchSettings(((task as SelfSettingsTask) ?? throw new ArgumentException("Task is not autosearch device settings task"))
				.ConvertToApi()).ConvertToBrarovo(task.DeviceId ?? default);
		}

		/// <summary>
		/// Mirrors SearchSettings but expects a ConfigureDeviceSettingsTask and calls
		/// ConfigureSettings on the device.
		/// </summary>
		public override Brarovo.Data.AgentPostResult ConfigureSettings(Brarovo.Data.AgentTask task)
		{
			if (!cashRegister.IsAutoSearchCashRegister())
				throw new NotSupportedException("Interface IAutosearchDevice not supported");
			return cashRegister.ConfigureSettings(((task as ConfigureSelfSettingsTask) ?? throw new ArgumentException("Task is not configure device settings task"))
				.ConvertToApi()).ConvertToBrarovo(task.DeviceId ?? default);
		}

		/// <summary>
		/// Takes no view manager. The capability check, task conversion and cashier projection all
		/// run inside SafeExecute.
		/// </summary>
		public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
		{
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				return cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Projector().CreateFrom(cashier))
					.ConvertToBrarovo(DeviceId);
			});
		}

		/// <summary>
		/// Follows the same pattern as CheckFfd12Marking, returning the document's fiscal tags
		/// converted with DeviceId.
		/// </summary>
		public FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier)
		{
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				return cashRegister.GetDocumentFiscalTags(task.ConvertToApi(), new Projector().CreateFrom(cashier))
					.ConvertToBrarovo(DeviceId);
			});
		}

		/// <param name="existingDriverParametersId">May be null: the data factory then makes a new id.</param>
		public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
		{
			// The plugin reports its capabilities (the fields ConvertToApi sends the other way);
			// the device id and the parameters id are supplied here.
			var p = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
			// The arguments are positional, so their order must match the factory's parameter
			// list. existingDriverParametersId sits between IsCustomDuplicateCheckSupported and
			// IsBuyChequeSupported, and swapping two of the many bool flags would still compile.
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
