extern alias IxteMexApiV7;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V7.Device
{
	/// <summary>
	/// Adapts a plugin cash register to the host's fiscal device layer; every plugin call goes
	/// through SafeExecute and results are converted back with this DeviceId.
	/// </summary>
	internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
	{
		/// <summary>
		/// Declared for transactional operations but not taken by any method in this class.
		/// </summary>
#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
		private readonly object transactionOperationLock = new object();
		private readonly ICashRegister cashRegister;

		public CashRegisterWrapper( ICashRegister cashRegister, Guid deviceId )
			: base( cashRegister, deviceId )
		{
			if( cashRegister == null)
			{
				throw new ArgumentNullException( "cashRegister" );
			}
			this.cashRegister = cashRegister;
		}
#endif

		#region функции для транзакционных операций
		/// <summary>
		/// Converts the task before the view manager is created, so a null or unconvertible task
		/// fails without opening any plugin view.
		/// </summary>
		public CashRegisterResult DoCheque(ChequeTask chequeTask, ILongRunningOperation operation, ILockedObjectsToken token)
		{
			if (chequeTask == null) throw new ArgumentNullException("chequeTask");
			var apiTask = chequeTask.ConvertToApi();
			// The view manager lives only for the duration of the plugin call and is disposed even
			// when SafeExecute throws.
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
		public CashRegisterResult GetCashRegisterData()
		{
			return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
		}
#endif
		#endregion


		#region функции для обычных операций не требующих блокировки
		public CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier)
		{
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				var projector = new Projector();
				// One Projector converts both the session and the cashier for this call.
				return SafeExecute(() => cashRegister.DoZReport(projector.CreateFrom(cafeSession), projector.CreateFrom(cashier), task.PrintCashRegisterTape, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.cs
		public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
		{
			return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.StatusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}
#endif

		public CashRegisterResult DoXReport(XReportTask task, IUser cashier)
		{
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				return SafeExecute(() => cashRegister.DoXReport(new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		/// <summary>
		/// The plugin returns no result, so success is reported whenever SafeExecute does not
		/// throw.
		/// </summary>
		public CashRegisterResult PrintText(PrintTextTask task, IUser cashier)
		{
			SafeExecute(() => cashRegister.PrintText(task.Text));
			return new CashRegisterResult {Success = true};
		}

		/// <summary>
		/// Success is reported after the view manager is disposed, again only if the plugin call
		/// did not throw.
		/// </summary>
		public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier)
		{
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				SafeExecute(() => cashRegister.DoOpenSession(new Projector().CreateFrom(cashier), viewManager));
			}
			return new CashRegisterResult {Success = true};
		}

		public CashRegisterResult DoPayIn(PayInTask task, IUser cashier)
		{
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				return SafeExecute(() => cashRegister.DoPayIn(task.Sum, new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public CashRegisterResult DoPayOut(PayOutTask task, IUser cashier)
		{
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				return SafeExecute(() => cashRegister.DoPayOut(task.Sum, new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
			}
		}

#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
		public void OpenDrawer(IUser cashier)
		{
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				SafeExecute(() => cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager));
			}
		}
#endif

		/// <summary>
		/// The plugin reports only open or closed, so the same value fills both drawer state
		/// arguments of the result.
		/// </summary>
#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
		public CashDrawerResult IsDrawerOpened()
		{
			bool drawerStatus = SafeExecute(() => cashRegister.IsDrawerOpened());

			// The timestamp is the local clock in Unix milliseconds, and the agent id and machine
			// name identify the reporting host.
			return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, DeviceId,
				drawerStatus, drawerStatus);
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
		}

		public void CustomerDisplayText(CustomerDisplayTextTask task)
		{
			if (task == null) throw new ArgumentNullException("task");
			var apiTask = task.ConvertToApi();
			SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
		}

		public CashRegisterResult DoBillCheque(BillTask billTask)
		{
			if (billTask == null) throw new ArgumentNullException("billTask");
			var apiTask = billTask.ConvertToApi();
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public QueryInfoResult GetQueryInfo()
		{
			return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
		}
#endif
		#endregion


		#region функции для операций прерывающих транзакцию
		/// <summary>
		/// The cashier is not passed on; the plugin interface's DoCorrection takes only the task
		/// and view manager.
		/// </summary>
		public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier)
		{
			if (task == null) throw new ArgumentNullException("task");
			var apiTask = task.ConvertToApi();
			using (var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				SafeExecute(() => cashRegister.DoCorrection(apiTask, viewManager));
			}
		}

		/// <summary>
		/// The older plugin interface has no operation for this correction, so it is always
		/// rejected.
		/// </summary>
		public void DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier)
		{
			throw new NotSupportedException();
		}

		public DirectIoResult DirectIo( DirectIoTask task, IUser cashier )
		{
			return SafeExecute( () => cashRegister.DirectIo( task.Command.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}

#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.cs
		public CheckFfd12MarkingResult CheckFfd12Marking( CheckFfd12MarkingTask task, IUser cashier )
		{
			return SafeExecute( () => cashRegister.CheckFfd12Marking( task.ConvertToApi()).ConvertToBrarovo(DeviceId));
		}
#endif
		#endregion


#if REPEAT_OF_CashRegisterWrapper
		// a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
		/// <summary>
		/// Copies the plugin's capabilities into host driver parameters; the argument after
		/// PrintDatailedChequeWithPrepay is always false because the plugin does not supply it.
		/// </summary>
		public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
		{
			var driverParams = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
			return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
				DeviceId,
				driverParams.Font0Width,
				driverParams.Font1Width,
				driverParams.Font2Width,
				driverParams.CanPrintText,
				driverParams.ZeroCashOnClose,
				driverParams.CanPrintBarcode,
				driverParams.CanPrintLogo,
				driverParams.CanPrintQRCode,
				driverParams.CanUseFontSizes,
				driverParams.IsCancellationSupported,
				driverParams.IsBillTaskSupported,
				driverParams.NeedToCheckBillNumber,
				driverParams.IsRegisterStatusSupported,
				driverParams.PrintNonFiscalPrepayCheque,
				driverParams.PrintDatailedChequeWithPrepay,
				false,
				existingDriverParametersId);
		}
#endif
	}
}
