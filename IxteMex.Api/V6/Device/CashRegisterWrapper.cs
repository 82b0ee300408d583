/*
 * Exposes a V6 plug-in cash register to the host through the host's cash register wrapper
 * interface. Each method converts host task objects to the API form and calls the matching plug-in
 * method inside SafeExecute. It then converts the plug-in result back with ConvertToBrarovo,
 * tagged with DeviceId. Methods that may show progress create a PluginViewManager from the
 * progress callback, hand it to the plug-in and dispose it once the call returns. Several
 * operations simply throw NotSupportedException.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using IxteMex.Api.Common;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Extensions;
using BillTask = Brarovo.CashServer.Services.Data.AgentTasks.BillTask;
using ChequeTask = Brarovo.Data.ChequeTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using CashRegisterDriverParameters = IxteMexApiV6::IxteMex.Api.Data.Device.Settings.CashRegisterDriverParameters;
using CashRegisterApiV6 = IxteMex.Api.V6.Extensions.AgentResultsExtensions;
using CashRegisterTasksApiV6 = IxteMex.Api.V6.Extensions.AgentTasksExtensions;
using BillTaskApiV6 = IxteMex.Api.V6.Extensions.BillTaskExtensions;
using ChequeTaskApiV6 = IxteMex.Api.V6.Extensions.ChequeTaskExtensions;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V6.Device
{
	internal sealed partial class CashRegisterWrapper : DeviceWrapper, IxteMex.Api.Devices.ICashRegisterWrapper
	{
		/// <summary>
		/// The plug-in device, which is also passed to the base class; every device call in this
		/// class goes to it.
		/// </summary>
		private readonly IxteMexApiV6::IxteMex.Api.Devices.ICashRegister cashRegister;

		public CashRegisterWrapper(IxteMexApiV6::IxteMex.Api.Devices.ICashRegister cashRegister, Guid deviceId) : base(cashRegister, deviceId)
		{
			// Checked here as well as passed to the base, so a null device fails at construction
			// rather than on the first call.
			if (cashRegister == null)
			{
				throw new ArgumentNullException(nameof(cashRegister));
			}
			this.cashRegister = cashRegister;
		}

		public CashRegisterResult DoCheque(ChequeTask chequeTask, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			if (chequeTask == null)
			{
				throw new ArgumentNullException(nameof(chequeTask));
			}
			// Conversion runs before the view manager is created and outside SafeExecute, so a
			// task that cannot be converted throws directly from here.
			var apiTask = ChequeTaskApiV6.ConvertToApi(chequeTask);
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// The using block keeps the view manager alive while the plug-in runs; it is
				// disposed only after SafeExecute returns the converted result.
				return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult GetCashRegisterData()
		{
			return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// Only the cashier name, the taxpayer id and the tape flag from the task reach the
				// plug-in.
				return SafeExecute(()=> cashRegister.DoZReport(task.CashierName, task.CashierTaxpayerId, task.PrintCashRegisterTape, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}
			// The requested set of status fields is converted to the API form before the call.
			return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.StatusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}

		public CashRegisterResult DoXReport(XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoXReport(task.CashierName, task.CashierTaxpayerId, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult PrintText(PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Any value from the plug-in call is not used; the success result is built locally
			// once SafeExecute returns.
			SafeExecute(() => cashRegister.PrintText(task.Text));
			return new CashRegisterResult { Success = true };
		}

		public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				SafeExecute(() => cashRegister.DoOpenSession(task.CashierName, task.CashierTaxpayerId, viewManager));
			}
			// As with PrintText, the returned result does not come from the device: Success is set
			// to true after the call completes.
			return new CashRegisterResult { Success = true };
		}

		public CashRegisterResult DoPayIn(PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// The host user is projected into the V6 user type so that the plug-in receives
				// the cashier in its own form; DoPayOut below does the same.
				return SafeExecute(() => cashRegister.DoPayIn(task.Sum, new Api.V6.Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				return SafeExecute(() => cashRegister.DoPayOut(task.Sum, new Api.V6.Data.Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// A null cashier is sent as empty name and taxpayer id strings, so a missing user
				// does not stop the call.
				SafeExecute(() => cashRegister.OpenDrawer(cashier?.Name ?? string.Empty, cashier?.TaxpayerIdNumber ?? string.Empty, viewManager));
			}
		}

		public CashDrawerResult IsDrawerOpened()
		{
			bool isDrawerOpened = SafeExecute(() => cashRegister.IsDrawerOpened());
			// The result is stamped with this agent's id, the current time in Unix milliseconds
			// and the machine name. The drawer state read from the device fills two of its fields.
			return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, DeviceId, isDrawerOpened, isDrawerOpened);
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
		}

		public void CustomerDisplayText(CustomerDisplayTextTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}
			// Converted before SafeExecute, so a conversion error surfaces outside it.
			var apiTask = task.ConvertToApi();
			SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
		}

		public CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage)
		{
			if (billTask == null)
			{
				throw new ArgumentNullException(nameof(billTask));
			}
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

		public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}
			var apiTask = task.ConvertToApi();
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				// A Ffd10 correction goes to the plug-in's DoCorrection, and nothing is returned
				// to the caller.
				SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
			}
		}

		public CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Refused outright, with no plug-in call made for a Ffd11 correction;
			// GetDocumentFiscalTags and CheckFfd12Marking below behave the same way.
			throw new NotSupportedException();
		}

		public FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier)
		{
			throw new NotSupportedException();
		}

		public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// The raw command is converted to the API form, and the plug-in's reply is converted
			// back with this device id.
			return SafeExecute(() => cashRegister.DirectIo(task.Command.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}

		public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Builds the host's driver parameter record for this device; existingDriverParametersId is
		/// passed through unchanged to the data factory.
		/// </summary>
		public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
		{
			// Page geometry comes from the default printer page settings, not from the device;
			// only font widths and capability flags are read from the plug-in.
			var printerPageSettings = PrinterPageSettings.Default;
			// The driver parameters are read from the device once and reused for every field
			// below.
			var driverParameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
			// Image printing, bill number checks, prepay cheque printing and custom duplicate checks are reported
			// as unsupported: V6 plug-ins report none of them.
			return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
				DeviceId,
				driverParameters.Font0Width,
				driverParameters.Font1Width,
				driverParameters.Font2Width,
				printerPageSettings.PrintableWidth,
				printerPageSettings.PrintableHeight,
				printerPageSettings.Dpi,
				printerPageSettings.MarginLeft,
				printerPageSettings.MarginRight,
				printerPageSettings.MarginTop,
				printerPageSettings.MarginBottom,
				driverParameters.CanPrintText,
				driverParameters.CanPrintBarcode,
				driverParameters.CanPrintLogo,
				driverParameters.CanPrintQRCode,
				canPrintImage: false,
				driverParameters.CanUseFontSizes,
				driverParameters.ZeroCashOnClose,
				driverParameters.IsCancellationSupported,
				driverParameters.IsBillTaskSupported,
				needToCheckBillNumber: false,
				driverParameters.IsRegisterStatusSupported,
				printNonFiscalPrepayCheque: false,
				printDetailedChequeWithPrepay: false,
				isCustomDuplicateCheckSupported: false,
				existingDriverParametersId);
		}
	}
}
