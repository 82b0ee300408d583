/*
 * Adapts cash-register drivers written against the V10Preview1 plugin API to the Brarovo
 * cash-server interfaces. The factory wrapper converts external device settings to API settings,
 * asks the remotable factory for a driver, and wraps that driver with the device id, the factory
 * code and the plugin host. Most operations on CashRegisterWrapper convert the Brarovo task to its
 * API form, open a PluginViewManager around the progress callback, run the driver call through the
 * inherited SafeExecute, and convert the answer back, tagging it with DeviceId. FFD and autosearch
 * operations first ask the driver whether it supports the interface they need.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using AgentTask = Brarovo.Data.AgentTask;
using CashDrawerResult = Brarovo.Data.CashDrawerResult;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using DirectIoTask = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using QueryInfoResult = Brarovo.Data.QueryInfoResult;
using ApiTasks = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using BrarovoTasks = Brarovo.CashServer.Services.Data.AgentTasks;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using CheckFfd12MarkingResult = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;

namespace IxteMex.Api.V10Preview1.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Обертка для фабрики кассовых драйверов предыдущих API
	/// </summary>
	internal sealed class CashRegisterFactoryWrapper : DeviceFactoryWrapper, IxteMex.Api.Devices.ICashRegisterFactoryWrapper
	{
		/// <summary>
		/// Remotable driver factory: it creates the drivers and supplies the factory code that is
		/// passed to each wrapper.
		/// </summary>
		private readonly IRemotableCashRegisterFactory cashRegisterFactory;
		/// <summary>
		/// Plugin host, handed on to every created wrapper for its operation services.
		/// </summary>
		private readonly IPluginHost plugin;

		public CashRegisterFactoryWrapper(IRemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin)
			: base(cashRegisterFactory)
		{
			this.cashRegisterFactory = cashRegisterFactory;
			this.plugin = plugin;
		}

		public IxteMex.Api.Devices.ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException("settings");
			// The settings are converted with the device id and cast to CashRegisterSettings, so a
			// conversion that yields another settings type fails with InvalidCastException before
			// the factory is called.
			return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (CashRegisterSettings)settings.ConvertToApi(deviceId)), deviceId, cashRegisterFactory.FactoryCode, plugin);
		}
	}

	/// <summary>
	/// Обертка для кассового драйвера предыдущих API
	/// </summary>
	internal sealed class CashRegisterWrapper : DeviceWrapper, IxteMex.Api.Devices.ICashRegisterWrapper
	{
		private readonly IRemotableCashRegister cashRegister;
		private readonly IPluginHost plugin;

		/// <summary>
		/// The base constructor runs before these null checks, so it receives the arguments
		/// unchecked.
		/// </summary>
		public CashRegisterWrapper(IRemotableCashRegister cashRegister, Guid deviceId, string factoryCode, IPluginHost plugin)
			: base(cashRegister, deviceId, factoryCode)
		{
			if (cashRegister == null)
				throw new ArgumentNullException("cashRegister");
			if (plugin == null)
				throw new ArgumentNullException("plugin");
			this.cashRegister = cashRegister;
			this.plugin = plugin;
		}

		/// <summary>
		/// Prints a fiscal cheque; the task must carry an OperationId, because its value is used to
		/// create the plugin operation data context.
		/// </summary>
		public CashRegisterResult DoCheque(Brarovo.Data.ChequeTask chequeTask, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			if (chequeTask == null)
				throw new ArgumentNullException("chequeTask");
			if (chequeTask.OperationId == null)
				throw new ArgumentNullException("OperationId");
			if (token == null)
				throw new ArgumentNullException("token");

			// The task is converted before any scope is opened, so a conversion error leaves
			// nothing to dispose.
			var apiTask = chequeTask.ConvertToApi();

			// The view manager, operation data context and operation service stay open for the
			// whole driver call and are disposed in reverse order once it returns or throws.
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var apiContext = PluginOperationDataContext.CreateInObsoleteWay(chequeTask.OperationId.Value))
			using (var operationService = new OperationServiceInternal(plugin, ExtensionPoints.DoCheque, token))
			{
				return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult GetCashRegisterData()
		{
			return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoZReport(ICafeSession cafeSession, BrarovoTasks.ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// One projector maps both the cafe session and the cashier into their API forms
				// for this call.
				var projector = new Projector();
				return SafeExecute(() => cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public Brarovo.CashServer.Services.Data.Device.CashRegisterStatus GetCashRegisterStatus(Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
		{
			return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoXReport(BrarovoTasks.XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoXReport(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult PrintText(BrarovoTasks.PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.PrintText(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoOpenSession(BrarovoTasks.OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoOpenSession(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoPayIn(BrarovoTasks.PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoPayIn(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoPayOut(BrarovoTasks.PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoPayOut(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// There is no result to convert here; only the driver call itself is wrapped.
				SafeExecute(() => cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager));
			}
		}

		public CashDrawerResult IsDrawerOpened()
		{
			// The driver's answer is wrapped into a CashDrawerResult stamped with the configured
			// agent id, the current time in Unix milliseconds and the machine name; the same value
			// is passed in two argument positions.
			var result = SafeExecute(() => cashRegister.IsDrawerOpened());
			return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, default(Guid?), true, null, false, DeviceId, result, result);
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
		}

		public void CustomerDisplayText(BrarovoTasks.CustomerDisplayTextTask task)
		{
			if (task == null)
				throw new ArgumentNullException("task");
			// The conversion runs outside SafeExecute, so errors from it reach the caller
			// directly, while errors from the driver call go through SafeExecute.
			var apiTask = task.ConvertToApi();
			SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
		}

		public CashRegisterResult DoBillCheque(BrarovoTasks.BillTask billTask, Action<string> changeProgressBarMessage)
		{
			if (billTask == null)
				throw new ArgumentNullException("billTask");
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

		public void DoFfd10Correction(BrarovoTasks.Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (task == null)
				throw new ArgumentNullException("task");
			var apiTask = task.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				SafeExecute(() =>
				{
					// Support is checked inside the SafeExecute lambda, so an unsupported driver
					// raises NotSupportedException through SafeExecute, the same way driver errors
					// do.
					if (!cashRegister.IsFfdInterfaceSuppored())
						throw new NotSupportedException("IFfdCashRegister interface not supported");
					cashRegister.DoFfd10Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
				});
			}
		}

		public CashRegisterResult DoFfd11Correction(BrarovoTasks.Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (task == null)
				throw new ArgumentNullException("task");
			var apiTask = task.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() =>
				{
					// Same capability check as the FFD 1.0 correction; only after it succeeds is
					// the result converted and tagged with DeviceId.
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
		/// Unlike most methods here, neither the capability check nor the driver call runs through
		/// SafeExecute.
		/// </summary>
		public override AgentPostResult SearchSettings(AgentTask task)
		{
			if (!cashRegister.IsAutoSearchCashRegister())
				throw new NotSupportedException("Interface IAutosearchDevice not supported");
			// The base signature accepts any AgentTask, so the concrete type is checked at runtime
			// and any other task kind is rejected with ArgumentException.
			var searchTask = task as BrarovoTasks.AutosearchDeviceSettingsTask;
			if (searchTask == null)
				throw new ArgumentException("Task is not autosearch device settings task");
			// The result is tagged with the device id taken from the task rather than with
			// DeviceId; if the task has none, the default Guid is used.
			return cashRegister.SearchSettings(searchTask.ConvertToApi()).ConvertToBrarovo(task.DeviceId.GetValueOrDefault());
		}

		public override AgentPostResult ConfigureSettings(AgentTask task)
		{
			if (!cashRegister.IsAutoSearchCashRegister())
				throw new NotSupportedException("Interface IAutosearchDevice not supported");
			var configureTask = task as BrarovoTasks.ConfigureDeviceSettingsTask;
			if (configureTask == null)
				throw new ArgumentException("Task is not configure device settings task");
			// Same pattern as SearchSettings: capability check, runtime type check, then
			// conversion tagged with the task's device id.
			return cashRegister.ConfigureSettings(configureTask.ConvertToApi()).ConvertToBrarovo(task.DeviceId.GetValueOrDefault());
		}

		/// <summary>
		/// Runs without a view manager; the capability check and the conversion both happen inside
		/// SafeExecute.
		/// </summary>
		public CheckFfd12MarkingResult CheckFfd12Marking(BrarovoTasks.CheckFfd12MarkingTask task, IUser cashier)
		{
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				return cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
			});
		}

		/// <summary>
		/// Same pattern as CheckFfd12Marking: FFD support is checked first, then the driver's
		/// fiscal tags are converted and tagged with DeviceId.
		/// </summary>
		public BrarovoTasks.FiscalTagsResult GetDocumentFiscalTags(BrarovoTasks.GetFiscalTagsTask task, IUser cashier)
		{
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				return cashRegister.GetDocumentFiscalTags(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
			});
		}

		/// <param name="existingDriverParametersId">May be null: the data factory then makes a new id.</param>
		public Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
		{
			// The plugin reports its capabilities (the fields ConvertToApi sends the other way);
			// the device id and the parameters id are supplied here.
			var p = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
			// The arguments are positional and must match the parameter order of
			// CreateCashRegisterDriverParameters; existingDriverParametersId sits between the
			// duplicate-check flag and the buy-cheque flag, so inserting a field shifts every
			// later value.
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
