/*
 * Presents a cash pay-in or pay-out event as the data model that an XSLT cheque template reads.
 * The static Create builds cheque settings and cash cheque info from the raw data records and
 * hands them, with the event, to the private constructor. Every property reads the stored event
 * each time it is accessed, so nothing is copied. The sign of PaymentSum carries the direction:
 * Sum gives its magnitude, and IsPayIn tells whether it is positive.
 */
using System;
using Brarovo.Common.Localization;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Views.Cheques.Xslt
{
	/// <summary>
	/// Чек внесения или изъятия денег.
	/// </summary>
	internal sealed class PayInOutCheque : XsltCashChequeBase, IPayInOut
	{
		private readonly IPayInOutEvent @event;

		#region Construction

		private PayInOutCheque(IChequeSettings settings, ICashChequeInfo cashChequeInfo, IPayInOutEvent payInOutEvent)
			: base(settings, cashChequeInfo)
		{
			// The base initializer has already received cashChequeInfo by this point, because it
			// runs before this body.
			if (cashChequeInfo == null)
				throw new ArgumentNullException(nameof(cashChequeInfo));
			if (payInOutEvent == null)
				throw new ArgumentNullException(nameof(payInOutEvent));

			@event = payInOutEvent;
		}

		#endregion

		#region IPayInOut Members

		public decimal Sum
		{
			get
			{
				// A PaymentSum of -500 gives Sum 500 and IsPayIn false, so the template needs both
				// properties to show the direction.
				return Math.Abs(@event.PaymentSum);
			}
		}

		public bool IsPayIn
		{
			get
			{
				// A zero PaymentSum counts as a pay-out here.
				return @event.PaymentSum > 0;
			}
		}

		public bool IsChangePayIn
		{
			get
			{
				return @event.IsChangePayIn;
			}
		}

		public string Comment
		{
			get
			{
				return @event.Comment;
			}
		}

		public string EventTypeName
		{
			get
			{
				// A missing event type yields null instead of throwing.
				return @event.EventType?.GetLocalName();
			}
		}

		public string AccountName
		{
			get
			{
				return @event.Account?.Name;
			}
		}

		#endregion

		#region Creation

		internal static IPayInOut Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IPayInOutEvent payInOutEvent)
		{
			if (chequeCommonData == null)
				throw new ArgumentNullException(nameof(chequeCommonData));
			if (cashChequeData == null)
				throw new ArgumentNullException(nameof(cashChequeData));
			if (payInOutEvent == null)
				throw new ArgumentNullException(nameof(payInOutEvent));

			// Create is the only way to get an instance, because the constructor is private.
			return new PayInOutCheque(new ChequeSettings(chequeCommonData), new CashChequeInfo(cashChequeData), payInOutEvent);
		}

		#endregion
	}
}
