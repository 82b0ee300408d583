/*
 * Holds the cafe session number, open time and cash register number shown on a cheque. It is
 * filled either from a live session object or from the session fields stored on a past-order
 * record. The values are read once and never change.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using TemplateModels = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class CafeSession : TemplateModels.ICafeSession
	{
		internal CafeSession(ICafeSession cafeSession)
		{
			if (cafeSession == null)
				throw new ArgumentNullException("cafeSession");

			Number = cafeSession.Number;
			OpenTime = cafeSession.OpenDate;
			CashRegisterNumber = cafeSession.CashRegister.Number;
		}

        internal CafeSession(PastOrderDto order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			Number = order.CafeSessionNumber;
			OpenTime = order.CafeSessionOpenTime;
			CashRegisterNumber = order.CashRegisterNumber;
		}

		public int Number { get; }

		public DateTime OpenTime { get; }

		public int CashRegisterNumber { get; }
	}
}
