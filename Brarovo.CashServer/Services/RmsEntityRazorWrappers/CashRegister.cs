/*
 * Print template view of a cash register that forwards its id, number and OFD support flag; a null
 * register is rejected.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	public sealed class CashRegister : Wrappers.ICashRegister
	{
		private readonly ICashRegister cashRegister;

		internal CashRegister(ICashRegister cashRegister)
		{
			if(cashRegister == null)
				throw new ArgumentNullException("cashRegister");

			this.cashRegister = cashRegister;
		}

		public Guid Id
		{
			get { return cashRegister.Id; }
		}

		public int Number
		{
			get { return cashRegister.Number; }
		}

		public bool IsOfdSupported
		{
			get { return cashRegister.IsOfdSupported; }
		}
	}
}
