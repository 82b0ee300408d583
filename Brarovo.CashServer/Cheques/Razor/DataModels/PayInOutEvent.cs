/*
 * Adapts a service-layer pay-in/pay-out event to the template model without copying it: every
 * property reads the source event at access time. The sign of the payment sum gives the direction
 * while Sum is exposed unsigned, the event type is shown by its local name, and the account and
 * counteragent are wrapped through the stored WrapContext when read.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Common.Localization;
using Brarovo.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <see cref="IPayInOutEvent"/>
    internal sealed class PayInOutEvent : IPayInOutEvent
    {
        /// <see cref="Services.Data.IPayInOutEvent"/>
        private readonly Services.Data.IPayInOutEvent payInOutEvent;

        /// <see cref="WrapContext"/>
        private readonly WrapContext context;

        #region constructor

        /// <see cref="PayInOutEvent"/>
        /// <exception cref="ArgumentNullException"><paramref name="payInOutEvent"/> or <paramref name="context"/> is <see langword="null"/>.</exception>
        public PayInOutEvent(Services.Data.IPayInOutEvent payInOutEvent, WrapContext context)
        {
            // Both arguments are checked up front because every property dereferences the event,
            // and Account and Counteragent also use the context.
            if (payInOutEvent == null)
                throw new ArgumentNullException(nameof(payInOutEvent));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Sum drops the sign that IsPayIn reads: for example PaymentSum -250 gives Sum 250 and
            // IsPayIn false, and a zero sum also gives IsPayIn false.
            this.payInOutEvent = payInOutEvent;
            // Kept for Account and Counteragent, which are wrapped on each read rather than in the
            // constructor.
            this.context = context;
        }

        #endregion

        #region IPayInOutEvent implementation

        /// <see cref="IPayInOutEvent.Sum"/>
        public decimal Sum => Math.Abs(payInOutEvent.PaymentSum);

        /// <see cref="IPayInOutEvent.IsPayIn"/>
        public bool IsPayIn => payInOutEvent.PaymentSum > decimal.Zero;

        /// <see cref="IPayInOutEvent.IsChangePayIn"/>
        public bool IsChangePayIn => payInOutEvent.IsChangePayIn;

        /// <see cref="IPayInOutEvent.Comment"/>
        public string? Comment => payInOutEvent.Comment;

        /// <see cref="IPayInOutEvent.EventTypeName"/>
        public string? EventTypeName => payInOutEvent.EventType?.GetLocalName();

        /// <see cref="IPayInOutEvent.Account"/>
        public IAccount? Account => context.NullSafeWrapOrGetWrapped(payInOutEvent.Account);

        /// <see cref="IPayInOutEvent.Counteragent"/>
        public IUser? Counteragent => context.NullSafeWrapOrGetWrapped(payInOutEvent.Counteragent);

        /// <see cref="IPayInOutEvent.Name"/>
        public string? Name => payInOutEvent.Name;

        #endregion
    }
}
