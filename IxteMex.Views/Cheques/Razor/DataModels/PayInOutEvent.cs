/*
 * Presents a cash pay-in or pay-out event to templates. It reads from the wrapped event on each
 * access and wraps the account and counteragent through the shared WrapContext.
 */
using System;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Common.Localization;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class PayInOutEvent : IPayInOutEvent
	{
		#region Fields (2)

		private readonly Brarovo.CashServer.Services.Data.IPayInOutEvent payInOutEvent;
		private readonly WrapContext context;

		#endregion Fields

		#region Construction

		public PayInOutEvent(Brarovo.CashServer.Services.Data.IPayInOutEvent payInOutEvent, WrapContext context)
		{
			if (payInOutEvent == null) throw new ArgumentNullException("payInOutEvent");
			if (context == null) throw new ArgumentNullException("context");

			this.payInOutEvent = payInOutEvent;
			this.context = context;
		}

		#endregion Construction

		#region IPayInOutEvent properties

		/// <summary>
		/// Sum gives the magnitude and IsPayIn the direction. A PaymentSum of -150 gives Sum 150
		/// and IsPayIn false, and 200 gives 200 and true. A zero sum counts as not a pay-in.
		/// </summary>
		public decimal Sum
		{
			get { return Math.Abs(payInOutEvent.PaymentSum); }
		}

		public bool IsPayIn
		{
			get { return payInOutEvent.PaymentSum > 0; }
		}

		public bool IsChangePayIn
		{
			get { return payInOutEvent.IsChangePayIn; }
		}

		public string Comment
		{
			get { return payInOutEvent.Comment; }
		}

		public string EventTypeName
		{
			// A missing event type yields null instead of a localized name.
			get { return payInOutEvent.EventType != null ? payInOutEvent.EventType.GetLocalName() : null; }
		}

		public IAccount Account
		{
			// The account and counteragent may be absent, hence the null-safe wraps.
			get { return context.NullSafeWrapOrGetWrapped(payInOutEvent.Account); }
		}

		public IUser Counteragent
		{
			get { return context.NullSafeWrapOrGetWrapped(payInOutEvent.Counteragent); }
		}

		public string Name
		{
			get { return payInOutEvent.Name; }
		}

		#endregion IPayInOutEvent properties
	}
}
