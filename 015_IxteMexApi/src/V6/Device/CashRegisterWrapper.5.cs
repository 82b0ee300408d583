/*
 * Adapts a device-layer cash register and its factory to the wrapper interfaces used by the rest
 * of the API. The factory wrapper creates a device through the underlying factory and wraps it in
 * a CashRegisterWrapper. It hands each new wrapper the same licensed-operations value it was built
 * with, so every register it produces carries that value to the DeviceWrapper base. Each register
 * method forwards a single call to the wrapped device and returns its result unchanged. The only
 * logic of its own is rejecting null reference arguments in some methods and reordering the pay-in
 * and pay-out parameters.
 */
extern alias IxteMexApiV6;
#region Using directives

using System;
using System.Collections.Generic;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

using v60 = IxteMexApiV6::IxteMex.Api.V6;
using v6dd = IxteMex.Api.V6.Data.Device;
using v6devices = IxteMex.Api.V6.Devices;
#endregion

namespace IxteMex.Api.V6.Device
{
	internal sealed class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
	{
		/// <summary>
		/// Kept as the cash-register-specific interface because Create calls its Create(deviceId,
		/// settings) overload; the base constructor receives the same object.
		/// </summary>
		private readonly v6devices.ICashRegisterFactory cashRegisterFactory;
		/// <summary>
		/// Passed unchanged into every wrapper produced by Create, so all created registers share
		/// the factory's licensing value.
		/// </summary>
		private readonly Licensing.LicensableOperations allowedOperations;

		public CashRegisterFactoryWrapper(v6devices.ICashRegisterFactory cashRegisterFactory, Licensing.LicensableOperations allowedOperations)
			: base(cashRegisterFactory, allowedOperations)
		{
			this.cashRegisterFactory = cashRegisterFactory;
			this.allowedOperations = allowedOperations;
		}

		public ICashRegisterWrapper Create(Guid deviceId, IxteMexApiV6::IxteMex.Api.V6.Data.Device.Settings.CashRegisterSettings settings)
		{
			// A new wrapper object is built on every call and nothing is cached, so two calls with
			// the same deviceId return two distinct wrapper objects.
			return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, settings), allowedOperations);
		}
	}

	internal sealed class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
	{
		private readonly v6devices.ICashRegister cashRegister;
		public CashRegisterWrapper(v6devices.ICashRegister cashRegister, Licensing.LicensableOperations allowedOperations)
			: base(cashRegister, allowedOperations)
		{
			// Rejects a null device here so every forwarding method below can use the field
			// without checking it again.
			if (cashRegister == null)
				throw new ArgumentNullException("cashRegister");
			this.cashRegister = cashRegister;
		}

		public v6dd.Results.CashRegisterResult DoCheque(v6dd.Tasks.ChequeTask chequeTask)
		{
            // A null task fails here with this method's parameter name before anything reaches the
            // device.
            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");

			return cashRegister.DoCheque(chequeTask);
		}

		public v6dd.Results.CashRegisterResult GetCashRegisterData()
		{
			return cashRegister.GetCashRegisterData();
		}

		public v6dd.Results.CashRegisterResult DoZReport(string cashierName, string cashierTaxpayerId, bool printEklzReport)
		{
			return cashRegister.DoZReport(cashierName, cashierTaxpayerId, printEklzReport);
		}

		public v6dd.Results.CashRegisterStatus GetCashRegisterStatus(ICollection<v6dd.Tasks.CashRegisterStatusField> statusFields)
		{
			if (statusFields == null)
				throw new ArgumentNullException("statusFields");

			return cashRegister.GetCashRegisterStatus(statusFields);
		}

		public v6dd.Results.CashRegisterResult DoXReport(string cashierName, string cashierTaxpayerId)
		{
			return cashRegister.DoXReport(cashierName, cashierTaxpayerId);
		}

		public void PrintText(string text, Guid cashierId, string cashierName)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			cashRegister.PrintText(text, cashierId, cashierName);
		}

		public void DoOpenSession(string cashierName, string cashierTaxpayerId)
		{
		    cashRegister.DoOpenSession(cashierName, cashierTaxpayerId);
		}

		/// <summary>
		/// Parameters are swapped on the way down: callers pass (cashierId, sum) while the device
		/// takes (sum, cashierId). For example, DoPayIn(id, 500m) reaches the device as
		/// DoPayIn(500m, id).
		/// </summary>
		public v6dd.Results.CashRegisterResult DoPayIn(Guid cashierId, decimal sum)
		{
			return cashRegister.DoPayIn(sum, cashierId);
		}

		public v6dd.Results.CashRegisterResult DoPayOut(Guid cashierId, decimal sum)
		{
			// Same reordering as DoPayIn: the sum goes first and the cashier id second.
			return cashRegister.DoPayOut(sum, cashierId);
		}

		public void OpenDrawer(string cashierName, string cashierTaxpayerId)
		{
			cashRegister.OpenDrawer(cashierName, cashierTaxpayerId);
		}

		public bool IsDrawerOpened()
		{
			return cashRegister.IsDrawerOpened();
		}

		public void CustomerDisplayIdle(TimeSpan timeToIdle)
		{
			cashRegister.CustomerDisplayIdle(timeToIdle);
		}

		public void CustomerDisplayText(v6dd.Tasks.CustomerDisplayTextTask task)
		{
            if (task == null)
                throw new ArgumentNullException("task");

            cashRegister.CustomerDisplayText(task);
		}


		public v6dd.Results.CashRegisterResult DoBillCheque(v6dd.Tasks.BillTask billTask)
		{
			if (billTask == null)
				throw new ArgumentNullException("billTask");

			return cashRegister.DoBillCheque(billTask);
		}

		public v6dd.Results.QueryInfoResult GetQueryInfo()
		{
			return cashRegister.GetQueryInfo();
		}
		
        public void DoCorrection(v6dd.Tasks.CorrectionTask task)
        {

            if (task == null)
                throw new ArgumentNullException("task");

            cashRegister.DoCorrection(task);
        }

        /// <summary>
        /// Hands a raw command object to the device and returns its document as is; the wrapper
        /// adds only the null check.
        /// </summary>
        public v6dd.Results.Document DirectIo(v6dd.Tasks.CommandExecute execute)
        {

            if (execute == null)
                throw new ArgumentNullException("execute");

            return cashRegister.DirectIo(execute);
        }

		public IxteMexApiV6::IxteMex.Api.V6.Data.Device.Settings.CashRegisterDriverParameters GetCashRegisterDriverParameters()
		{
			return cashRegister.GetCashRegisterDriverParameters();
		}

	}
}
