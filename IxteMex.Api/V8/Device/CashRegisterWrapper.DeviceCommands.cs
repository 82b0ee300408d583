extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Device
{
	using System;
	using Brarovo.CashServer;
	using Brarovo.CashServer.Services.Data;
	using Data;
	using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
	using Extensions;
	using Brarovo.Framework;
	using Brarovo.Framework.Data;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.LongRunningOperations;
	using UI;
	using IxteMexApiV8::IxteMex.Api.Data.Device.Settings;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.AgentTasks;
	using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
	using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
	using ICashRegisterDriverParameters = Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters;
	using CashRegisterResult = Brarovo.Data.CashRegisterResult;
	using CashDrawerResult = Brarovo.Data.CashDrawerResult;
	using QueryInfoResult = Brarovo.Data.QueryInfoResult;

	internal sealed partial class CashRegisterWrapper : DeviceWrapper, Devices.ICashRegisterWrapper
	{
		/// <summary>
		/// Adapts a remotable add-on cash register to the front's device interface. Each call
		/// converts the front task to the add-on API form, runs it through SafeExecute and converts
		/// the result back, tagged with this DeviceId.
		/// </summary>
		public CashRegisterWrapper(IxteMexApiV8::IxteMex.Api.RemotingHelpers.RemotableCashRegister cashRegister, Guid deviceId, string factoryCode)
			: base(cashRegister, deviceId, factoryCode)
		{
			// Created before the null check, so the field is set whenever construction gets that
			// far.
			transactionOperationLock = new object();
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}

			this.cashRegister = cashRegister;
		}

#if OLDER_DOCHEQUE_API // another version of DoCheque (by a long-running operation) that no interface names and nothing calls; the built one is in CashRegisterWrapper.cs
		public CashRegisterResult DoCheque(ChequeTask chequeTask, ILongRunningOperation operation, ILockedObjectsToken token)
		{
			if (chequeTask == null)
			{
				throw new ArgumentNullException("chequeTask");
			}

			// Converted before the view manager and context are created, so a failing conversion
			// leaves nothing to dispose.
			var apiTask = chequeTask.ConvertToApi();
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			using (PluginOperationDataContext apiContext = PluginOperationDataContext.CreateInObsoleteWay(operation.Id))
			{
			    // The call runs inside both using blocks, so the add-on can use the view manager
			    // and operation context only until DoCheque returns.
			    return SafeExecute(() => (cashRegister.DoCheque(apiTask, viewManager, apiContext).ConvertToBrarovo(DeviceId)));
			}
		}
#endif

		public CashRegisterResult GetCashRegisterData()
		{
		    return SafeExecute(() => (cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId)));
		}

		public CashRegisterResult DoZReport(ICafeSession cafeSession, Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task, IUser cashier)
		{
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				var projector = new Projector();
				// One Projector serves both the session and the cashier projection for this call.
				return SafeExecute(() => (cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId)));
			}
		}

		public CashRegisterStatus GetCashRegisterStatus(Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
		{
		    return SafeExecute(() => (cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId)));
		}

		public CashRegisterResult DoXReport(Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task, IUser cashier)
		{
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
			    return SafeExecute(() => (cashRegister.DoXReport(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId)));
			}
		}

		public CashRegisterResult PrintText(Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task, IUser cashier)
		{
			// Unlike the other calls, the conversion runs outside SafeExecute, on whatever
			// SafeExecute returns.
			return SafeExecute(() => (cashRegister.PrintText(task.ConvertToApi(), new Projector().CreateFrom(cashier)))).ConvertToBrarovo(DeviceId);
		}

		public CashRegisterResult DoOpenSession(Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask task, IUser cashier)
		{
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
			    return SafeExecute(() => (cashRegister.DoOpenSession(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId)));
			}
		}

		public CashRegisterResult DoPayIn(Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task, IUser cashier)
		{
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
			    return SafeExecute(() => (cashRegister.DoPayIn(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId)));
			}
		}

		public CashRegisterResult DoPayOut(Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task, IUser cashier)
		{
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
			    return SafeExecute(() => (cashRegister.DoPayOut(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId)));
			}
		}

		public void OpenDrawer(IUser cashier)
		{
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				// No result is returned; whatever SafeExecute does with a failure is the caller's
				// only signal.
				SafeExecute(() => cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager));
			}
		}

		public CashDrawerResult IsDrawerOpened()
		{
			bool isOpened = SafeExecute(() => cashRegister.IsDrawerOpened());
			// Built locally rather than by the add-on: agent id, current time in Unix milliseconds
			// and machine name stamp the result, and the drawer flag fills both of the last two
			// fields.
			return new CashDrawerResult(
				ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, DeviceId, isOpened, isOpened);
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
		}

		public void CustomerDisplayText(Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

		    // Converted outside SafeExecute, so conversion errors reach the caller unwrapped.
		    var apiTask = task.ConvertToApi();
			SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
		}

		public CashRegisterResult DoBillCheque(Brarovo.CashServer.Services.Data.AgentTasks.BillTask billTask)
		{
			if (billTask == null)
			{
				throw new ArgumentNullException("billTask");
			}

			var apiTask = billTask.ConvertToApi();
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
			}
		}

		public QueryInfoResult GetQueryInfo()
		{
			return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
		}

		public void DoFfd10Correction(Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task, IUser cashier)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			var apiTask = task.ConvertToApi();
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				SafeExecute(() =>
				{
					// Checked inside SafeExecute, so a register without FFD support fails through
					// the same path as a failing driver call.
					if (!cashRegister.IsFfdInterfaceSuppored())
					{
						throw new NotSupportedException("IFfdCashRegister interface not supported");
					}
					cashRegister.DoFfd10Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
				});
			}
		}

		public void DoFfd11Correction(Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task, IUser cashier)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			var apiTask = task.ConvertToApi();
			using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				SafeExecute(() =>
				{
					if (!cashRegister.IsFfdInterfaceSuppored())
					{
						throw new NotSupportedException("IFfdCashRegister interface not supported");
					}
					cashRegister.DoFfd11Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
				});
			}
		}

		public DirectIoResult DirectIo(Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task, IUser cashier)
		{
			return SafeExecute(() => cashRegister.DirectIo(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId));
		}

		public CheckFfd12MarkingResult CheckFfd12Marking(Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask task, IUser cashier)
		{
			return SafeExecute(() =>
			{
				if (!cashRegister.IsFfdInterfaceSuppored())
				{
					throw new NotSupportedException("IFfdCashRegister interface not supported");
				}
				return cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
			});
		}

		/// <summary>
		/// The add-on reports only its capabilities; the parameters object is built here around
		/// DeviceId and the given existing id, which may be null.
		/// </summary>
		public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
		{
			var settings = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
			return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
				DeviceId,
				settings.Font0Width,
				settings.Font1Width,
				settings.Font2Width,
				// A V8 driver reports no page size, resolution, margins or image printing.
				null, null, null, 0, 0, 0, 0,
				settings.CanPrintText,
				settings.CanPrintBarcode,
				settings.CanPrintLogo,
				settings.CanPrintQRCode,
				false,
				settings.CanUseFontSizes,
				settings.ZeroCashOnClose,
				settings.IsCancellationSupported,
				settings.IsBillTaskSupported,
				settings.NeedToCheckBillNumber,
				settings.IsRegisterStatusSupported,
				settings.PrintNonFiscalPrepayCheque,
				settings.PrintDatailedChequeWithPrepay,
				settings.IsCustomDuplicateCheckSupported,
				existingDriverParametersId);
		}
	}
}
