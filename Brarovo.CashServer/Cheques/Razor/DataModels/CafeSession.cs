/*
 * Captures a cafe session's number, opening time and cash register number for cheque templates,
 * either from a live session or from a stored past order, so both sources print the same way.
 */
using System;

using Brarovo.CashServer.Services.Data.PastOrders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
	/// <summary>
	/// Кафе-сессия.
	/// </summary>
	internal sealed class CafeSession : ICafeSession
	{
		internal CafeSession(Brarovo.CashServer.Services.Data.ICafeSession cafeSession)
		{
			if(cafeSession == null)
			{
				throw new ArgumentNullException("cafeSession");
			}
			Number = cafeSession.Number;
			OpenTime = cafeSession.OpenDate;
			// The register number is read through the session's CashRegister, so that reference
			// must be set.
			CashRegisterNumber = cafeSession.CashRegister.Number;
		}

		internal CafeSession(PastOrderDto order)
		{
			if(order == null)
			{
				throw new ArgumentNullException("order");
			}
			Number = order.CafeSessionNumber;
			OpenTime = order.CafeSessionOpenTime;
			CashRegisterNumber = order.CashRegisterNumber;
		}
		
		/// <summary>
		/// Номер кафе-сессии.
		/// </summary>
		public int Number { get; }

		/// <summary>
		/// Дата и время открытия кафе-сессии.
		/// </summary>
		public DateTime OpenTime { get; }

		/// <summary>
		/// Номер кассы.
		/// </summary>
		public int CashRegisterNumber { get; }
	}
}
