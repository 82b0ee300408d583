/*
 * Implements part of INotificationService by exposing one subscription point for each of several
 * host events, from cheque printing and payment addition to culture changes, e-invoice numbering
 * and removal-type selection. Each event has two members that work together. A public Subscribe
 * method hands the caller's remotable handler and the instance's plugin value to provider and
 * returns the IDisposable it gets back. An explicit interface property lazily wraps that same
 * method in a SerializableNotification. Handlers for most events are actions, while three events
 * take functions whose results go back to provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using CustomDataChangedEventArgs = Brarovo.CashServer.Services.CustomDataChangedEventArgs;
using ExternalOperationsService;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.View;
using IxteMex.Api.Ipc;
using IxteMex.Api.V10.Data.Assortment;
using IxteMex.Api.V8;
using IxteMex.Api.UI;
using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10
{
    [UsedImplicitly]
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// The tuple delivers the order, its payment items, an operation service and a view manager
        /// together, so the handler gets all four in one call. The [NotNull] contract requires a
        /// handler.
        /// </summary>
        public IDisposable SubscribeOnBeforeDoCheque([NotNull] RemotableAction<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)> handler)
        {
            // Passing plugin with the handler gives provider the caller's plugin value for each
            // subscription. Disposing the returned object is the way to unsubscribe.
            return provider.SubscribeOnBeforeDoCheque(handler, plugin);
        }

        /// <summary>
        /// The wrapper is built on first read and kept in beforeDoCheque, so later reads return the
        /// same instance. It receives SubscribeOnBeforeDoCheque as a delegate rather than calling
        /// provider directly, so both routes reach provider through one method.
        /// </summary>
        INotification<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)> INotificationService.BeforeDoCheque =>
            beforeDoCheque ?? (beforeDoCheque = new SerializableNotification<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)>(SubscribeOnBeforeDoCheque));

        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited([NotNull] RemotableAction<(IOrder, IViewManager)> handler)
        {
            return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
        }

        /// <summary>
        /// Follows the same lazy create-and-cache pattern, with the wrapper stored in its own
        /// field.
        /// </summary>
        INotification<(IOrder, IViewManager)> INotificationService.BeforeOrganizationDetailsEdited =>
            beforeOrganizationDetailsEdited ?? (beforeOrganizationDetailsEdited = new SerializableNotification<(IOrder, IViewManager)>(SubscribeOnBeforeOrganizationDetailsEdited));

        /// <summary>
        /// The handler receives two CultureInfo values as a pair.
        /// </summary>
        public IDisposable SubscribeOnCurrentCultureChanged([NotNull] RemotableAction<(CultureInfo, CultureInfo)> handler)
        {
            return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
        }

        INotification<(CultureInfo, CultureInfo)> INotificationService.CurrentCultureChanged =>
            currentCultureChanged ?? (currentCultureChanged = new SerializableNotification<(CultureInfo, CultureInfo)>(SubscribeOnCurrentCultureChanged));

        public IDisposable SubscribeOnBeforePaymentAdded([NotNull] RemotableAction<(IPaymentItem, IOrder, IViewManager)> handler)
        {
            return provider.SubscribeOnBeforePaymentAdded(handler, plugin);
        }

        INotification<(IPaymentItem, IOrder, IViewManager)> INotificationService.BeforePaymentAdded =>
            beforePaymentAdded ?? (beforePaymentAdded = new SerializableNotification<(IPaymentItem, IOrder, IViewManager)>(SubscribeOnBeforePaymentAdded));

        public IDisposable SubscribeOnChildOrderCreated([NotNull] RemotableAction<(IOrder, IOrder, IOperationService, IViewManager)> handler)
        {
            return provider.SubscribeOnChildOrderCreated(handler, plugin);
        }

        INotification<(IOrder, IOrder, IOperationService, IViewManager)> INotificationService.ChildOrderCreated =>
            childOrderCreated ?? (childOrderCreated = new SerializableNotification<(IOrder, IOrder, IOperationService, IViewManager)>(SubscribeOnChildOrderCreated));

        /// <summary>
        /// Unlike the action-based events, this handler is a RemotableFunc. It takes the custom
        /// data dictionary and returns a read-only collection of strings to provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeCustomDataClear([NotNull] RemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler)
        {
            return provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
        }

        /// <summary>
        /// Uses the two-type-argument SerializableNotification, which carries both the input type
        /// and the handler's result type.
        /// </summary>
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear =>
            beforeCustomDataClear ?? (beforeCustomDataClear = new SerializableNotification<IDictionary<string, string>, IReadOnlyCollection<string>>(SubscribeOnBeforeCustomDataClear));

        public IDisposable SubscribeOnBeforeProceedOrderPayment([NotNull] RemotableAction<(IOrder, IViewManager, IOperationService)> handler)
        {
            return provider.SubscribeOnBeforeProceedOrderPayment(handler, plugin);
        }

        INotification<(IOrder, IViewManager, IOperationService)> INotificationService.BeforeProceedOrderPayment =>
            beforeProceedOrderPayment ?? (beforeProceedOrderPayment = new SerializableNotification<(IOrder, IViewManager, IOperationService)>(SubscribeOnBeforeProceedOrderPayment));

        /// <summary>
        /// The handler maps a Guid and a view manager to a GetEInvoiceNumberResult, so it produces
        /// a value instead of only reacting.
        /// </summary>
        public IDisposable SubscribeOnGetEInvoiceNumber([NotNull] RemotableFunc<(Guid, IViewManager), GetEInvoiceNumberResult> handler)
        {
            return provider.SubscribeOnGetEInvoiceNumber(handler, plugin);
        }

        INotification<(Guid, IViewManager), GetEInvoiceNumberResult> INotificationService.GetEInvoiceNumber =>
            getEInvoiceNumber ?? (getEInvoiceNumber = new SerializableNotification<(Guid, IViewManager), GetEInvoiceNumberResult>(SubscribeOnGetEInvoiceNumber));

        /// <summary>
        /// The handler takes a Guid and a flag and returns a bool. Its result is handed back
        /// through provider like the other function-style events.
        /// </summary>
        public IDisposable SubscribeOnConfirmEInvoiceNumberProcessed([NotNull] RemotableFunc<(Guid, bool), bool> handler)
        {
            return provider.SubscribeOnConfirmEInvoiceNumberProcessed(handler, plugin);
        }

        INotification<(Guid, bool), bool> INotificationService.ConfirmEInvoiceNumberProcessed =>
            confirmEInvoiceNumberProcessed ?? (confirmEInvoiceNumberProcessed = new SerializableNotification<(Guid, bool), bool>(SubscribeOnConfirmEInvoiceNumberProcessed));

        /// <summary>
        /// The payload is a Guid, a read-only collection of (Guid, decimal) pairs and a second
        /// Guid. With a decimal second element, each pair can carry a fractional quantity.
        /// </summary>
        public IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected([NotNull] RemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)> handler)
        {
            return provider.SubscribeOnPartialOrderItemsRemovalTypeSelected(handler, plugin);
        }

        INotification<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)> INotificationService.PartialOrderItemsRemovalTypeSelected =>
            partialOrderItemsRemovalTypeSelected ?? (partialOrderItemsRemovalTypeSelected = new SerializableNotification<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)>(SubscribeOnPartialOrderItemsRemovalTypeSelected));

        /// <summary>
        /// Carries only two Guids, unlike the partial-removal variant above, which also passes
        /// per-item pairs.
        /// </summary>
        public IDisposable SubscribeOnRemovalTypeSelected([NotNull] RemotableAction<(Guid, Guid)> handler)
        {
            return provider.SubscribeOnRemovalTypeSelected(handler, plugin);
        }

        INotification<(Guid, Guid)> INotificationService.RemovalTypeSelected =>
            removalTypeSelected ?? (removalTypeSelected = new SerializableNotification<(Guid, Guid)>(SubscribeOnRemovalTypeSelected));

        /// <summary>
        /// Static, so every instance shares one logger obtained once from LogFactory for the
        /// NotificationService type.
        /// </summary>
        private static readonly IFrontLogger Log = LogFactory.Instance.GetLogger(typeof(NotificationService));
    }
}
