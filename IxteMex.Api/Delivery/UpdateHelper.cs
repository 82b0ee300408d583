/*
 * Applies a batch of server delivery orders to the local terminal and reports the outcome in one
 * ServerEntitiesConvertResult. ApplyUpdate first checks each order with a Validator that the
 * constructor configures. It then converts the order inside a continuous operation: streets,
 * customers and the order itself are written into a single edit session, submitted, and followed
 * by steps that need submitted entities (external prepays, cancellation, referrer). The result
 * object is passed through every conversion and doubles as a cache, so streets and customers
 * converted by an earlier order in the same batch are not written again. Per-order
 * DeliveryUpdateType flags drive front notifications, and the flags merged across the batch decide
 * whether to beep.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using NodaTime;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Delivery.Exceptions;
using IxteMex.Api.Delivery.Validation;
using IxteMex.Api.Delivery.Validation.Validators;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Localization.Resources;
using JetBrains.Annotations;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Holds one configured Validator; an instance is meant to be reused for many ApplyUpdate
    /// calls, since configuration happens only once per instance.
    /// </summary>
    [UsedImplicitlyAttribute(ImplicitUseTargetFlags.WithMembers)]
    internal sealed class UpdateHelper
    {
        /// <summary>
        /// Each instance owns its Validator, which is only read after construction. Nested DTO
        /// checks registered here can run only if the Validator reaches them from the top-level
        /// order, because ApplyUpdate passes nothing else.
        /// </summary>
        private readonly Validator validator = new Validator();

        public UpdateHelper()
        {
            // ApplyUpdate relies on this having run, since validation needs the registered
            // validators.
            ConfigureValidator();
        }

        private void ConfigureValidator()
        {
            // Each existence check pairs an id selector with a Try lookup and a message built from
            // the DTO's Name. A lookup that finds no entity makes the whole delivery invalid with
            // that message.
            validator.AddValidator<ProductDto>(
                new EntityExistsValidatorGeneric<ProductDto, IProduct>(
                    p => p.ProductId,
                    id => PluginContext.Operations.TryGetProductById(id),
                    o => string.Format(DeliveryLocalResources.ProductNotFoundErrorDescriptionFormat, o.Name)));
            validator.AddValidator<ProductGroupDto>(
                new EntityExistsValidatorGeneric<ProductGroupDto, IProductGroup>(
                    pg => pg.ProductGroupId,
                    id => PluginContext.Operations.TryGetProductGroupById(id),
                    o => string.Format(DeliveryLocalResources.ProductGroupNotFoundErrorDescriptionFormat, o.Name)));
            validator.AddValidator<ProductSizeDto>(
                new EntityExistsValidatorGeneric<ProductSizeDto, IProductSize>(
                    ps => ps.Id,
                    id => PluginContext.Operations.TryGetProductSizeById(id),
                    o => string.Format(DeliveryLocalResources.ProductSizeNotFoundErrorDescriptionFormat, o.Name)));
            // The message format used for discount types also covers deleted or inactive types, so
            // the Try lookup here is expected to return nothing for those.
            validator.AddValidator<DiscountCardTypeDto>(
                new EntityExistsValidatorGeneric<DiscountCardTypeDto, IDiscountType>(
                    dc => dc.Id,
                    id => PluginContext.Operations.TryGetDiscountTypeById(id),
                    o => string.Format(DeliveryLocalResources.DiscountTypeNotFoundDeletedOrInactiveErrorDescriptionFormat, o.Name)));
            // Registering cancel causes lets CreateOrUpdateDelivery pass DeliveryCancelCause.Id to
            // GetDeliveryCancelCauseById without a Try lookup.
            validator.AddValidator<DeliveryCancelCauseDto>(
                new EntityExistsValidatorGeneric<DeliveryCancelCauseDto, IDeliveryCancelCause>(
                    cc => cc.Id,
                    id => PluginContext.Operations.TryGetDeliveryCancelCauseById(id),
                    o => string.Format(DeliveryLocalResources.DeliveryCancelCauseNotFoundErrorDescriptionFormat, o.Name)));
            validator.AddValidator<RemovalTypeDto>(
                new EntityExistsValidatorGeneric<RemovalTypeDto, IRemovalType>(
                    rt => rt.Id,
                    id => PluginContext.Operations.TryGetRemovalTypeById(id),
                    o => string.Format(DeliveryLocalResources.RemovalTypeNotFoundErrorDescriptionFormat, o.Name)));
            validator.AddValidator<PaymentTypeDto>(
                new EntityExistsValidatorGeneric<PaymentTypeDto, IPaymentType>(
                    pt => pt.Id,
                    id => PluginContext.Operations.TryGetPaymentTypeById(id),
                    o => string.Format(DeliveryLocalResources.PaymentTypeNotFoundErrorDescriptionFormat, o.Name)));
            // Registering users lets GetDeliveryOperator use the non-Try GetUserById for the
            // operator.
            validator.AddValidator<UserDto>(
                new EntityExistsValidatorGeneric<UserDto, IUser>(
                    u => u.Id,
                    id => PluginContext.Operations.TryGetUserById(id),
                    o => string.Format(DeliveryLocalResources.UserNotFoundErrorDescriptionFormat, o.Name)));
            validator.AddValidator<MarketingSourceDto>(
                new EntityExistsValidatorGeneric<MarketingSourceDto, IMarketingSource>(
                    ms => ms.Id,
                    id => PluginContext.Operations.TryGetMarketingSourceById(id),
                    o => string.Format(DeliveryLocalResources.MarketingSourceNotFoundErrorDescriptionFormat, o.Name)));
            validator.AddValidator<OrderTypeDto>(
                new EntityExistsValidatorGeneric<OrderTypeDto, IOrderType>(
                    ot => ot.Id,
                    id => PluginContext.Operations.TryGetOrderTypeById(id),
                    o => string.Format(DeliveryLocalResources.OrderTypeNotFoundErrorDescriptionFormat, o.Name)));
            // AddValidator accepts several validators for one DTO type: DeliveryOrderDto,
            // DeliveryOrderItemDto and DeliveryOrderItemModifierDto each get more than one.
            validator.AddValidator<DeliveryOrderDto>(new DeliveryOrderDtoValidator());
            validator.AddValidator<DeliveryPaymentItemDto>(new PaymentItemValidator());
            validator.AddValidator<DeliveryDiscountDto>(new DiscountValidator());
            validator.AddValidator<DeliveryOrderItemDto>(new OrderItemProductIsActiveValidator());
            validator.AddValidator<DeliveryOrderItemDto>(new CompoundOrderItemValidator());
            validator.AddValidator<DeliveryOrderDto>(new ComboOrderItemsBelongToSingleGuestValidator());
            validator.AddValidator<DeliveryOrderItemDto>(new OrderItemPriceValidator());
            validator.AddValidator<DeliveryOrderItemModifierDto>(new OrderItemModifierPriceValidator());
            validator.AddValidator<DeliveryOrderItemDto>(new OrderItemGroupModifierValidator());
            validator.AddValidator<DeliveryOrderItemModifierDto>(new OrderItemSimpleModifierValidator());
            validator.AddValidator<DeliveryOrderItemDto>(new OrderItemCommentValidator());
            validator.AddValidator<DeliveryOrderItemDto>(new OrderItemSizeValidator());
            validator.AddValidator<DeliveryOrderDto>(new OrderServiceTypeValidator());
            validator.AddValidator<DeliveryOrderDto>(new OpinionValidator());
            // Registered by the interface IAddressDto rather than a concrete class, so every
            // address DTO implementing it is covered.
            validator.AddValidator<IAddressDto>(new AddressDtoValidator());
            validator.AddValidator<StreetDto>(new StreetDtoValidator());
            validator.AddValidator<CreditDeliveryPaymentItemDto>(new CreditDeliveryPaymentItemDtoValidator());
        }

        /// <summary>
        ///     Update current deliveries by <paramref name="serverDeliveries" />.
        /// </summary>
        /// <param name="serverDeliveries">Server deliveries DTO.</param>
        /// <exception cref="ArgumentNullException">
        ///     Thrown when <paramref name="serverDeliveries" /> is <see langword="null" />.
        /// </exception>
        public ServerEntitiesConvertResult ApplyUpdate(ICollection<DeliveryOrderDto> serverDeliveries)
        {
            // Only the collection itself is checked. Null elements would fail later inside the
            // loop, outside any try block.
            if (serverDeliveries == null)
            {
                throw new ArgumentNullException("serverDeliveries");
            }

            // This one result object collects invalid and unupdated deliveries and the
            // converted-entity caches for the entire batch. Every ConvertDelivery call reads and
            // extends it.
            var serverEntitiesConvertResult = new ServerEntitiesConvertResult();
            // Collects the union of flags from all deliveries so that one beep can follow the
            // whole batch.
            DeliveryUpdateType deliveriesUpdateTypes = DeliveryUpdateType.None;

            foreach (DeliveryOrderDto deliveryOrderDto in serverDeliveries)
            {
                // The number text and id are computed once and reused by every log line for this
                // delivery, including those in the catch blocks.
                string numberWrapped = deliveryOrderDto.DeliveryNumberWrapper();
                var deliveryOrderDtoId = deliveryOrderDto.OrderId.GetValueOrFakeDefault();
                PluginContext.Log.InfoFormat(
                    "Start delivery update with Id = {0}, Number = {1}, ServerRevision = {2}",
                    deliveryOrderDtoId,
                    numberWrapped,
                    deliveryOrderDto.Revision);
                // Runs before validation, so a problem on the delivery is logged even if the
                // delivery is then rejected.
                LogProblemIfExists(deliveryOrderDto);
                string validationError;
                // Validate returns null on success and an error text otherwise. A rejected
                // delivery is recorded and skipped by continue, so none of its data reaches the
                // edit session.
                if ((validationError = validator.Validate(deliveryOrderDto, PluginContext.Operations)) != null)
                {
                    var invalidDelivery = new InvalidDelivery(deliveryOrderDto, validationError);
                    serverEntitiesConvertResult.InvalidDeliveries.Add(invalidDelivery);
                    LogValidationErrors(invalidDelivery);
                    continue;
                }
                try
                {
                    // This check only writes warnings, so a conception mismatch never stops the
                    // conversion.
                    CheckConceptionsEquality(ServiceFactory.Instance.ConfigService.CurrentConception, deliveryOrderDto.Conception);
                    DeliveryUpdateType deliveryUpdateTypes = ConvertDelivery(deliveryOrderDto, serverEntitiesConvertResult);
                    deliveriesUpdateTypes |= deliveryUpdateTypes;
                    // Notifications use this delivery's own flags, not the batch union. Any
                    // exception thrown here, after the changes were submitted, falls into the
                    // general catch below and marks the delivery invalid.
                    PostNotificationsToFront(deliveryUpdateTypes, deliveryOrderDto);
                }
                catch (DeliveryIsCorruptedException exception)
                {
                    // A corrupted delivery is only logged. It is added to neither
                    // InvalidDeliveries nor UnupdatedDeliveries, so the result does not mention
                    // it.
                    PluginContext.Log.ErrorFormat(
                        "Cannot update delivery with Id = {0}, Number = {1}: {2}",
                        deliveryOrderDtoId,
                        numberWrapped,
                        exception.Message);
                }
                catch (EntityAlreadyInUseException)
                {
                    PluginContext.Log.ErrorFormat(
                        "Cannot update delivery with Id = {0}, Number = {1} because it is already in use",
                        deliveryOrderDtoId,
                        numberWrapped);
                    // An in-use delivery goes to UnupdatedDeliveries instead of InvalidDeliveries.
                    // Its flag also counts toward the beep and produces its own front error.
                    serverEntitiesConvertResult.UnupdatedDeliveries.Add(deliveryOrderDto);
                    deliveriesUpdateTypes |= DeliveryUpdateType.DeliveryAlreadyInUse;
                    PostNotificationsToFront(
                        DeliveryUpdateType.DeliveryAlreadyInUse,
                        deliveryOrderDto);
                }
                catch (Exception exception)
                {
                    // Any other failure, including a ConstraintViolationException from
                    // UpdateDeliveryOrder or a duplicate-key error from ChangeDeliveryOpinion, is
                    // logged in full and recorded as invalid with the exception message.
                    PluginContext.Log.Error(
                        $"Exception while converting server delivery (Id = {deliveryOrderDtoId}, Number = {numberWrapped})",
                        exception);
                    serverEntitiesConvertResult.InvalidDeliveries.Add(
                        new InvalidDelivery(
                            deliveryOrderDto,
                            string.Format(DeliveryLocalResources.DeliveryConvertErrorDescriptionFormat, exception.Message)));
                }
            }

            // The beep needs the host setting and at least one flag from the batch. Example: a
            // batch whose only change is CustomerOpinionUpdated, or one delivery reported in use,
            // still beeps.
            if (PluginContext.Operations.GetHostDeliverySettings().BeepOnDeliveriesUpdate
                && deliveriesUpdateTypes != DeliveryUpdateType.None)
            {
                System.Media.SystemSounds.Beep.Play();
            }

            return serverEntitiesConvertResult;
        }

        /// <summary>
        /// Compares the terminal's current conception with the one on the server delivery and only
        /// logs. Two nulls count as equal. Otherwise the Ids are compared and the names appear only
        /// in the log text.
        /// </summary>
        private static void CheckConceptionsEquality(IConception currentConception, ConceptionDto conception)
        {
            if (currentConception == null && conception == null)
            {
                return;
            }

            // Only one side can be null from here on, so each branch reads Id and Name from the
            // other side alone.
            if (currentConception == null)
            {
                PluginContext.Log.WarnFormat(
                     "Conceptions are different: current terminal conception is null, server delivery conception is (Id = {0}, Name = {1})",
                     conception.Id,
                     conception.Name);
                return;
            }

            if (conception == null)
            {
                PluginContext.Log.WarnFormat(
                     "Conceptions are different: current terminal conception is (Id = {0}, Name = {1}), server delivery conception is null",
                     currentConception.Id,
                     currentConception.Name);
                return;
            }

            if (currentConception.Id != conception.Id)
            {
                PluginContext.Log.WarnFormat(
                     "Conceptions are different: current terminal conception is (Id = {0}, Name = {1}), server delivery conception is (Id = {2}, Name = {3})",
                     currentConception.Id,
                     currentConception.Name,
                     conception.Id,
                     conception.Name);
            }
        }

        /// <summary>
        /// Logs why validation rejected a delivery. The Delivery inside the InvalidDelivery must be
        /// non-null, because its id and number are read.
        /// </summary>
        private static void LogValidationErrors(InvalidDelivery deliveryAfterValidation)
        {
            if (deliveryAfterValidation == null)
            {
                throw new ArgumentNullException("deliveryAfterValidation");
            }

            PluginContext.Log.ErrorFormat(
                "Cannot convert delivery Id = {0}, Number = {1}, ConvertErrors = \"{2}\"",
                deliveryAfterValidation.Delivery.OrderId.GetValueOrFakeDefault(),
                deliveryAfterValidation.Delivery.DeliveryNumberWrapper(),
                deliveryAfterValidation.Error);
        }

        /// <summary>
        /// Logs the server-side problem text when the delivery is flagged with a problem. Problem
        /// must be non-null, because HasProblem is read unconditionally.
        /// </summary>
        private static void LogProblemIfExists(DeliveryOrderDto deliveryOrderDto)
        {
            if (deliveryOrderDto == null)
            {
                throw new ArgumentNullException("deliveryOrderDto");
            }

            if (deliveryOrderDto.Problem.HasProblem)
            {
                PluginContext.Log.WarnFormat(
                    "Delivery has problem: Id = {0}, Number = {1}, Problem = \"{2}\"",
                    deliveryOrderDto.OrderId.GetValueOrFakeDefault(),
                    deliveryOrderDto.DeliveryNumberWrapper(),
                    deliveryOrderDto.Problem.Problem);
            }
        }

        /// <summary>
        /// Turns one delivery's flags into front messages. Creation adds a plain notification and
        /// processing continues. An in-use or cancelled delivery posts a single error and returns,
        /// which suppresses every later message. The remaining flags are collected into at most one
        /// warning and one error, each starting with the shared header.
        /// </summary>
        private void PostNotificationsToFront(DeliveryUpdateType deliveryUpdateTypes, DeliveryOrderDto delivery)
        {
            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryCreated))
            {
                string message = string.Format(
                    DeliveryLocalResources.DeliveryCreatedFrontNotificationMessageFormat,
                    delivery.DeliveryNumberWrapperLocalized(),
                    delivery.DeliveryDate.GetValueOrFakeDefault());

                PluginContext.Operations.AddNotificationMessage(message, DeliveryLocalResources.Delivery);
            }

            // Checked before cancellation, so if both flags were set only the in-use error would
            // appear.
            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryAlreadyInUse))
            {
                string message = $"{GetWarningOrErrorMessageHeader(delivery)} {DeliveryLocalResources.DeliveryChangedInCallCenterFrontNotificationMessage}";
                PluginContext.Operations.AddErrorMessage(message, DeliveryLocalResources.Delivery);
                return;
            }

            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryCancelled))
            {
                string message = $"{GetWarningOrErrorMessageHeader(delivery)} {DeliveryLocalResources.DeliveryCancelledFrontNotificationMessage}";
                PluginContext.Operations.AddErrorMessage(message, DeliveryLocalResources.Delivery);
                return;
            }

            // True when at least one item has a status other than ADDED. Data changes are then
            // reported as errors, otherwise as warnings. An order with no items gives false, so
            // its changes become warnings.
            bool canDeliveryBeInCorrectState = delivery.DeliveryOrderItems.Any(i => i.Status != DeliveryOrderItemStatusDto.ADDED);

            IEnumerable<string> warnings = Enumerable.Empty<string>();
            IEnumerable<string> errors = Enumerable.Empty<string>();
            // Example: all items ADDED with DeliveryUpdated and OrderUpdated set yields one
            // warning, made of the header, the delivery-changed text and the order-changed text
            // joined by single spaces, and no error.
            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryUpdated))
            {
                if (canDeliveryBeInCorrectState)
                {
                    errors = errors.ContinueWith(DeliveryLocalResources.DeliveryDataChangedFrontNotificationMessage);
                }
                else
                {
                    warnings = warnings.ContinueWith(DeliveryLocalResources.DeliveryDataChangedFrontNotificationMessage);
                }
            }

            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.OrderUpdated))
            {
                if (canDeliveryBeInCorrectState)
                {
                    errors = errors.ContinueWith(
                        DeliveryLocalResources.DeliveryOrderDataChangedFrontNotificationMessage);
                }
                else
                {
                    warnings = warnings.ContinueWith(
                        DeliveryLocalResources.DeliveryOrderDataChangedFrontNotificationMessage);
                }
            }

            // A problem is always reported as an error, whatever the item statuses. An empty or
            // null problem text is replaced by a localized placeholder.
            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryBecameWithProblem))
            {
                errors = errors.ContinueWith(
                    string.Format(
                        DeliveryLocalResources.DeliveryHasProblemFrontNotificationMessageFormat,
                        string.IsNullOrEmpty(delivery.Problem.Problem)
                            ? DeliveryLocalResources.DeliveryWithProblemHasNoProblemCommentFrontNotificationMessage
                            : delivery.Problem.Problem));
            }

            // The lazy sequences are materialized once here, so the emptiness check and the join
            // work on the same items.
            var warningsStr = warnings.ToList();
            if (warningsStr.Count > 0)
            {
                string message = warningsStr.StartWith(GetWarningOrErrorMessageHeader(delivery)).Join(" ");
                PluginContext.Operations.AddWarningMessage(message, DeliveryLocalResources.Delivery);
            }

            var errorsStr = errors.ToList();
            if (errorsStr.Count > 0)
            {
                string message = errorsStr.StartWith(GetWarningOrErrorMessageHeader(delivery)).Join(" ");
                PluginContext.Operations.AddErrorMessage(message, DeliveryLocalResources.Delivery);
            }
        }

        /// <summary>
        /// Builds the localized prefix for this delivery's warnings and errors from its number and
        /// delivery date. PostNotificationsToFront calls it for every in-use, cancellation, warning
        /// and error message.
        /// </summary>
        private static string GetWarningOrErrorMessageHeader(DeliveryOrderDto delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            string message = string.Format(
                DeliveryLocalResources.DeliveryFrontNotificationMessageHeaderFormat,
                delivery.DeliveryNumberWrapperLocalized(),
                delivery.DeliveryDate.GetValueOrFakeDefault());
            return message;
        }

        /// <summary>
        ///     Convert server delivery to the field of the plugin delivery.
        /// </summary>
        /// <param name="deliveryOrderDto">Current server delivery.</param>
        /// <param name="entitiesCache">Input/output parameter which holds current entities and is updated.</param>
        /// <returns>Delivery update type.</returns>
        /// <exception cref="ArgumentNullException">
        ///     Thrown when <paramref name="deliveryOrderDto"/> or <paramref name="entitiesCache"/> is <see langword="null"/>.
        /// </exception>
        private DeliveryUpdateType ConvertDelivery(DeliveryOrderDto deliveryOrderDto, ServerEntitiesConvertResult entitiesCache)
        {
            if (deliveryOrderDto == null)
            {
                throw new ArgumentNullException("deliveryOrderDto");
            }
            if (entitiesCache == null)
            {
                throw new ArgumentNullException("entitiesCache");
            }

            // The lookup uses OrderId. The opinion change further down uses DeliveryId.
            var existingDelivery = PluginContext.Operations.TryGetDeliveryOrderById(deliveryOrderDto.OrderId.GetValueOrFakeDefault());

            // An opinion counts as present when there is a comment or at least one mark.
            // OpinionMarks must be non-null.
            bool shouldUpdateOpinion = !string.IsNullOrEmpty(deliveryOrderDto.OpinionComment) || deliveryOrderDto.OpinionMarks.Any();
            if (existingDelivery == null
                && deliveryOrderDto.DeliveryStatus.NotIn(DeliveryStatusDto.UNCONFIRMED, DeliveryStatusDto.NEW)
                && !shouldUpdateOpinion)
            {
                throw new DeliveryIsCorruptedException(deliveryOrderDto.OrderId.GetValueOrFakeDefault(), "Cannot find not new delivery to update.");
            }
            
            DeliveryUpdateType deliveryUpdateTypes = DeliveryUpdateType.None;
            if (existingDelivery != null
                || deliveryOrderDto.DeliveryStatus.In(DeliveryStatusDto.UNCONFIRMED, DeliveryStatusDto.NEW))
            {
                // Creation or update runs inside a continuous operation, which supplies the
                // operation service used for the edit session and the submission.
                deliveryUpdateTypes = PluginContext.Operations.ExecuteContinuousOperation(
                    operationService => CreateOrUpdateDelivery(
                                            operationService,
                                            deliveryOrderDto,
                                            existingDelivery,
                                            entitiesCache));
            }
            
            // The opinion is applied after and outside the continuous operation. The
            // CustomerOpinionUpdated flag is set whenever opinion data is present, even if nothing
            // actually changed.
            if (shouldUpdateOpinion)
            {
                ChangeDeliveryOpinion(deliveryOrderDto);
                deliveryUpdateTypes |= DeliveryUpdateType.CustomerOpinionUpdated;
            }

            return deliveryUpdateTypes;
        }

        /// <summary>
        /// Sends the comment and marks keyed by survey item. A repeated SurveyItemId makes
        /// ToDictionary throw ArgumentException, and that happens after the delivery changes were
        /// already submitted.
        /// </summary>
        private void ChangeDeliveryOpinion(DeliveryOrderDto deliveryOrderDto)
            => PluginContext.Operations.ChangeDeliveryOpinion(
                deliveryOrderDto.DeliveryId.GetValueOrFakeDefault(),
                deliveryOrderDto.OpinionComment,
                deliveryOrderDto.OpinionMarks.ToDictionary(
                    itemResponse => itemResponse.SurveyItemId.GetValueOrFakeDefault(),
                    itemResponse => itemResponse.Mark));

        /// <summary>
        /// Writes streets, customers and the order into one edit session and submits it only if
        /// something changed. It then runs the steps that need submitted entities: external prepays
        /// and referrer for new orders, cancellation for existing ones, and caching of converted
        /// ids and revisions. It returns the flags describing what changed.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Type is better")]
        private DeliveryUpdateType CreateOrUpdateDelivery(IOperationService operationService, DeliveryOrderDto deliveryOrderDto, IDeliveryOrder existingDelivery, ServerEntitiesConvertResult entitiesCache)
        {
            // Every write before SubmitChanges goes into this one session, so the streets,
            // customers and order are committed together.
            IEditSession editSession = operationService.CreateEditSession();

            IDeliveryOrderStub deliveryOrderStub = null;
            DeliveryUpdateType deliveryUpdateTypes = DeliveryUpdateType.None;

            var streetStubs = CreateOrUpdateStreets(deliveryOrderDto, entitiesCache, editSession);

            // These customers are written, but their ids are not added to
            // ConvertedCustomersIdInCache. Only the main Customer is.
            foreach (var customerDto in deliveryOrderDto.CustomersWithOrganizationDetailsInfo)
            {
                CreateOrUpdateClient(customerDto, entitiesCache, editSession);
            }

            // First tells whether the client must be reported back, meaning it is newly created or
            // the converter flagged it. A missing customer gives (false, null).
            var clientStubAndShouldBeReturned = deliveryOrderDto.Customer != null
                                                    ? CreateOrUpdateClient(deliveryOrderDto.Customer, entitiesCache, editSession)
                                                    : new Pair<bool, IClientStub>(false, null);
            var clientStub = clientStubAndShouldBeReturned.Second;

            if (existingDelivery == null)
            {
                PluginContext.Log.InfoFormat(
                    "Create new deliveryOrder with Id = {0}, DeliveryId = {1}, Number = {2}, ServerRevision = {3}",
                    deliveryOrderDto.OrderId.GetValueOrFakeDefault(),
                    deliveryOrderDto.DeliveryId.GetValueOrFakeDefault(),
                    deliveryOrderDto.DeliveryNumberWrapper(),
                    deliveryOrderDto.Revision);

                // A new order always carries DeliveryCreated. Its problem flag is reported at
                // once, so the front learns about a problem the order arrived with.
                deliveryOrderStub = CreateDeliveryOrder(deliveryOrderDto, clientStub, GetDeliveryOperator(deliveryOrderDto), editSession);
                deliveryUpdateTypes |= DeliveryUpdateType.DeliveryCreated;
                if (deliveryOrderDto.Problem.HasProblem)
                {
                    deliveryUpdateTypes |= DeliveryUpdateType.DeliveryBecameWithProblem;
                }
            }
            else
            {
                PluginContext.Log.InfoFormat(
                    "Existing deliveryOrder before update Id = {0}, DeliveryId = {1}, Number = {2}, SyncRevision = {3}",
                    existingDelivery.Id,
                    existingDelivery.DeliveryId,
                    existingDelivery.Number,
                    existingDelivery.Revision);
                
                // The order is updated before the delivery fields, so that UpdateDelivery receives
                // whether the order changed.
                deliveryUpdateTypes |= UpdateDeliveryOrder(deliveryOrderDto, existingDelivery, editSession);

                deliveryUpdateTypes |= UpdateDelivery(deliveryOrderDto, existingDelivery, deliveryUpdateTypes.HasFlag(DeliveryUpdateType.OrderUpdated), editSession);

                //деливери может быть изменен вместе с ордером
                if (deliveryUpdateTypes == DeliveryUpdateType.None)
                {
                    // A null stub keeps an unchanged delivery out of ConvertedOrdersCache in
                    // UpdateEntitiesCache.
                    deliveryOrderStub = null;
                }
                else
                {
                    deliveryOrderStub = existingDelivery;
                }
            }

            ICredentials credentials = operationService.GetDefaultCredentials();

            // Submitting needs new street stubs, a client to report back or any delivery flag.
            // Example: an existing order with no field changes, an unchanged customer and streets
            // already cached is not submitted, and a warning is logged.
            bool useSubmittedEntities = streetStubs.Count > 0 || clientStubAndShouldBeReturned.First || deliveryUpdateTypes != DeliveryUpdateType.None;
            ISubmittedEntities editSessionEntities = null;

            if (useSubmittedEntities)
            {
                editSessionEntities = operationService.SubmitChanges(editSession, credentials);
            }
            else
            {
                if (existingDelivery == null)
                {
                    throw new InvalidOperationException(
                        $"Error during creating delivery with Id = {deliveryOrderDto.OrderId.GetValueOrFakeDefault()}, DeliveryId = {deliveryOrderDto.DeliveryId.GetValueOrFakeDefault()}, Number = {deliveryOrderDto.DeliveryNumberWrapper()}");
                }

                // Nothing is submitted in this case, so editSessionEntities stays null and
                // UpdateEntitiesCache is skipped.
                PluginContext.Log.WarnFormat(
                    "Edit session is empty for delivery Id = {0}, DeliveryId = {1}, Number = {2}, SyncRevision = {3}.",
                    existingDelivery.Id,
                    existingDelivery.DeliveryId,
                    existingDelivery.Number,
                    existingDelivery.Revision);
            }

            bool isDeliveryNumberAssignedLocally = false;
            // A new order always set DeliveryCreated and therefore went through SubmitChanges, so
            // editSessionEntities is non-null here. Get resolves the new stub to the stored order.
            if (existingDelivery == null && deliveryOrderDto.DeliveryStatus.In(DeliveryStatusDto.NEW, DeliveryStatusDto.UNCONFIRMED))
            {
                var deliveryOrder = editSessionEntities.Get((INewDeliveryOrderStub)deliveryOrderStub);
                // ProcessExternalPrepays returns true whenever it attempted processing. That
                // result forces the delivery to be reported back.
                isDeliveryNumberAssignedLocally = ProcessExternalPrepays(operationService, deliveryOrder, deliveryOrderDto, credentials);
            }

            // Cancellation happens only when the server says CANCELLED and the local order is not
            // cancelled yet, so repeated updates never cancel twice. It runs after submission and
            // outside the edit session, with the default credentials.
            if (existingDelivery != null && deliveryOrderDto.DeliveryStatus == DeliveryStatusDto.CANCELLED && existingDelivery.DeliveryStatus != Api.Data.Brd.DeliveryStatus.Cancelled)
            {
                var cause = operationService.GetDeliveryCancelCauseById(deliveryOrderDto.DeliveryCancelCause.Id);
                var comment = deliveryOrderDto.DeliveryCancelComment;

                operationService.CancelNewDelivery(existingDelivery, cause, comment, credentials);

                deliveryUpdateTypes |= DeliveryUpdateType.DeliveryCancelled;
            }

            var returnedClientStub = clientStubAndShouldBeReturned.First ? clientStub : null;
            if (editSessionEntities != null)
            {
                // A delivery is reported back instead of cached when the server sent no number or
                // prepays were processed. The non-short-circuit | gives the same result as ||
                // here, since both sides are plain booleans.
                bool deliveryShouldBeReturned = deliveryOrderDto.DeliveryNumber.IsNullOrEmpty() | isDeliveryNumberAssignedLocally;
                UpdateEntitiesCache(
                    editSessionEntities,
                    streetStubs,
                    returnedClientStub,
                    deliveryOrderStub,
                    entitiesCache,
                    deliveryShouldBeReturned);
            }

            // Copies the locally assigned number back into the server DTO, so the caller's
            // collection now holds it. This runs after the check above has already seen the empty
            // number.
            if (existingDelivery == null && deliveryOrderDto.DeliveryNumber.IsNullOrEmpty())
            {
                var deliveryOrder = editSessionEntities.Get((INewDeliveryOrderStub)deliveryOrderStub);
                deliveryOrderDto.DeliveryNumber = deliveryOrder.Number.ToString(CultureInfo.InvariantCulture);
            }

            // The referrer can be attached only once the new order exists, so it is added after
            // submission.
            if (existingDelivery == null)
            {
                if (deliveryOrderDto.ReferrerId.HasValue)
                {
                    var order = editSessionEntities.Get((INewDeliveryOrderStub)deliveryOrderStub);
                    operationService.AddBraratroCardReferrerToOrder(order, deliveryOrderDto.ReferrerId.Value);
                }
            }

            return deliveryUpdateTypes;
        }

        /// <summary>
        /// Processes externally handled payments on a newly created order. It returns false if
        /// there are none, or if the host setting disallows processing and none is fiscalized
        /// externally. Example: two external items, none fiscalized and the setting off gives
        /// false. If the setting is on, or even one item is fiscalized, every external item is
        /// processed and the method returns true, even if each attempt fails.
        /// </summary>
        private static bool ProcessExternalPrepays(
            IOperationService operationService, IDeliveryOrder delivery, DeliveryOrderDto deliveryOrderDto, ICredentials credentials)
        {
            if (operationService == null)
            {
                throw new ArgumentNullException("operationService");
            }
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (deliveryOrderDto == null)
            {
                throw new ArgumentNullException("deliveryOrderDto");
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            // Selects items that are processed externally but not already marked as prepay.
            // Fiscalization splits them only for the decision below, not for the loop.
            var externalPrepays = delivery.Payments
                                          .Where(pi => pi.IsProcessedExternally && !pi.IsPrepay)
                                          .ToArray();

            PluginContext.Log.InfoFormat(
                "Found {0} externally processed payment Items.", externalPrepays.Length);

            if (externalPrepays.Length == 0)
            {
                return false;
            }

            var fiscalizedPrepays = externalPrepays.Where(pi => pi.IsFiscalizedExternally).ToArray();

            bool hostSettingsDisallowExternalPrepayProcessing = !operationService.GetHostDeliverySettings().ProcessExternalPrepayOnAddition;
            bool thereAreNoExternallyFiscalizedPrepays = fiscalizedPrepays.Length == 0;

            if (hostSettingsDisallowExternalPrepayProcessing && thereAreNoExternallyFiscalizedPrepays)
            {
                return false;
            }

            PluginContext.Log.InfoFormat(
                "Processing external prepays for delivery Id = {0}, DeliveryId = {1}, Number = {2}. Number of fiscalized externally prepays is {3}.",
                delivery.Id,
                delivery.DeliveryId,
                delivery.Number,
                fiscalizedPrepays.Length);

            foreach (var prepay in externalPrepays)
            {
                PluginContext.Log.InfoFormat("Processing external prepay Id = {0}, Sum = {1}.", prepay.Id, prepay.Sum);

                // Matches the payment to its server DTO by Id to carry over receipt and
                // organization details. Two DTO payments with the same Id make SingleOrDefault
                // throw. No match passes nulls.
                var dtoPrepay = deliveryOrderDto.PaymentItems.SingleOrDefault(pi => pi.Id == prepay.Id);

                var chequeAdditionalInfo = dtoPrepay != null ? Convert(dtoPrepay.ChequeAdditionalInfo) : null;
                var organizationDetailsInfo = dtoPrepay != null ? Convert(dtoPrepay.OrganizationDetailsInfo) : null;

                try
                {
                    operationService.ProcessPrepay(delivery, prepay, credentials, chequeAdditionalInfo, organizationDetailsInfo);
                }
                catch (FrontApiException e)
                {
                    // A FrontApiException is turned into a front warning and the loop goes on with
                    // the next payment. Other exceptions propagate.
                    PluginContext.Log.Error(e.Message, e);
                    var warningMessage = string.Format(DeliveryLocalResources.ProcessExternalPrepayErrorFrontMessage, prepay.Type.Name);
                    operationService.AddWarningMessage(DeliveryPlugin.GetWarningOrErrorMessageHeader(delivery) + " " + warningMessage, DeliveryLocalResources.Delivery);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the server receipt details field by field. A null DTO gives null, and the last
        /// constructor argument is always false.
        /// </summary>
        private static ChequeAdditionalInfo Convert(ChequeAdditionalInfoDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            return new ChequeAdditionalInfo(dto.NeedReceipt, dto.Phone, dto.Email, dto.SettlementPlace, dto.RetailAddress, false);
        }

        /// <summary>
        /// Fills only customer, name, code, accounting reason code and address. The other six
        /// constructor arguments are passed as null.
        /// </summary>
        private static OrganizationDetailsInfo Convert(OrganizationDetailsInfoDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            return new OrganizationDetailsInfo(dto.CustomerId, dto.Name, dto.Code, dto.AccountingReasonCode, dto.Address,
                                               null, null, null, null, null,
                                               null);
        }

        /// <summary>
        /// Uses the non-Try GetUserById, so the operator must exist. The UserDto existence check in
        /// the Validator is expected to have ensured that.
        /// </summary>
        private static IUser GetDeliveryOperator(DeliveryOrderDto deliveryOrderDto)
        {
            return deliveryOrderDto.DeliveryOperator == null
                       ? null
                       : PluginContext.Operations.GetUserById(deliveryOrderDto.DeliveryOperator.Id);
        }

        /// <summary>
        /// Records what this delivery produced in the batch cache. A new stub is resolved through
        /// the submitted entities, and an existing one is read directly. The delivery's revision is
        /// stored by order id unless the delivery must be reported back. Street ids are added,
        /// skipping Guid.Empty. The client id is added when a client stub was returned.
        /// </summary>
        private static void UpdateEntitiesCache(ISubmittedEntities entities, IEnumerable<IStreetStub> streetsStubs, IClientStub clientStub, IDeliveryOrderStub deliveryOrderStub, ServerEntitiesConvertResult entitiesCache, bool shouldDeliveryOrderBeForceReturned)
        {
            if (streetsStubs == null)
            {
                throw new ArgumentNullException("streetsStubs");
            }
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }
            if (entitiesCache == null)
            {
                throw new ArgumentNullException("entitiesCache");
            }

            if (deliveryOrderStub != null)
            {
                Guid deliveryOrderId;
                int deliveryOrderRevision;

                INewDeliveryOrderStub newDeliveryOrderStub = deliveryOrderStub as INewDeliveryOrderStub;
                if (newDeliveryOrderStub != null)
                {
                    IDeliveryOrder deliveryOrder = entities.Get(newDeliveryOrderStub);
                    deliveryOrderId = deliveryOrder.Id;
                    deliveryOrderRevision = deliveryOrder.Revision;
                    PluginContext.Log.InfoFormat(
                        "New delivery after update Id = {0}, DeliveryId = {1}, Number = {2}, SyncRevision = {3}",
                        deliveryOrderId,
                        deliveryOrder.DeliveryId,
                        deliveryOrder.Number,
                        deliveryOrderRevision);
                }
                else
                {
                    var deliveryOrder = (IDeliveryOrder)deliveryOrderStub;
                    deliveryOrderId = deliveryOrder.Id;
                    PluginContext.Log.InfoFormat("Trying to get deliveryOrder revision, id = {0}...", deliveryOrderId);
                    // An existing order's revision has to come from the submitted entities,
                    // because the object held here may show the revision from before submission.
                    deliveryOrderRevision = entities.GetRevision<IDeliveryOrder>(deliveryOrderId);
                    PluginContext.Log.InfoFormat(
                        "Existing delivery after update Id = {0}, DeliveryId = {1}, SyncRevision = {2}",
                        deliveryOrderId,
                        deliveryOrder.DeliveryId,
                        deliveryOrderRevision);
                }

                if (!shouldDeliveryOrderBeForceReturned)
                {
                    // The indexer overwrites an earlier entry, so a delivery updated twice in a
                    // batch keeps its last revision.
                    entitiesCache.ConvertedOrdersCache[deliveryOrderId] = deliveryOrderRevision;
                }
            }

            foreach (IStreetStub streetStub in streetsStubs)
            {
                Guid id = Guid.Empty;

                INewStreetStub newStreetStub = streetStub as INewStreetStub;
                if (newStreetStub != null)
                {
                    id = entities.Get(newStreetStub).Id;
                }
                else
                {
                    // A stub that is not new must be an IStreet, otherwise the cast throws. A null
                    // stub or Guid.Empty id is skipped.
                    IStreet street = (IStreet)streetStub;
                    if (street != null && street.Id != Guid.Empty)
                    {
                        id = street.Id;
                    }
                }

                if (id != Guid.Empty)
                {
                    entitiesCache.ConvertedStreetsIdInCache.Add(id);
                }
            }

            if (clientStub != null)
            {
                INewClientStub newCustomerStub = clientStub as INewClientStub;
                Guid id;
                if (newCustomerStub != null)
                {
                    id = entities.Get(newCustomerStub).Id;
                }
                else
                {
                    id = ((IClient)clientStub).Id;
                }

                entitiesCache.ConvertedCustomersIdInCache.Add(id);
            }
        }

        /// <summary>
        /// Writes the delivery-level fields to an existing order through the converter.
        /// orderUpdated lets the converter take order changes into account when it computes the
        /// flags it returns.
        /// </summary>
        private DeliveryUpdateType UpdateDelivery(DeliveryOrderDto deliveryOrderDto, IDeliveryOrder delivery, bool orderUpdated, IEditSession editSession)
        {
            return ServerDtoToActionsConverter.WriteFieldsAndInvokeActionToExistingDelivery(deliveryOrderDto, delivery, editSession, orderUpdated);
        }

        /// <summary>
        /// Applies server order data to an existing order and returns OrderUpdated if any part
        /// changed, otherwise None. A different OrderId throws ConstraintViolationException. The
        /// guest, position and combo steps must stay in this order, because later steps read the
        /// mappings filled in by earlier ones.
        /// </summary>
        private DeliveryUpdateType UpdateDeliveryOrder(DeliveryOrderDto deliveryOrderDto, IDeliveryOrder order, IEditSession editSession)
        {
            if (deliveryOrderDto.OrderId.HasValue)
            {
                if (deliveryOrderDto.OrderId.Value != order.Id)
                {
                    throw new ConstraintViolationException(
                        "Can not update order with different ID; old id: {0}; new id: {1}", order.Id, deliveryOrderDto.OrderId.Value);
                }
            }

            var pricingTimeChanged = false;
            // Pricing time is changed only when the order already has one and it differs from the
            // delivery date. An order without a pricing time keeps none.
            if (order.PricingTime.HasValue)
            {
                if (!DateTimeUtils.FrontVsServerDateTimeEqual(DateTimeUtils.CreateServerDateTime(order.PricingTime.Value), deliveryOrderDto.DeliveryDate))
                {
                    editSession.ChangeOrderPricingTime(deliveryOrderDto.DeliveryDate, order);
                    pricingTimeChanged = true;
                }
            }
            
            // A blank server coupon never clears the local coupons. A non-blank one replaces them
            // with a single coupon when it differs from the first local number.
            if (!string.IsNullOrWhiteSpace(deliveryOrderDto.BraratroCard5Coupon))
            {
                if (deliveryOrderDto.BraratroCard5Coupon != order.BraratroCard51Info.Coupons.FirstOrDefault()?.Number)
                {
                    editSession.ChangeOrderBraratroCard5Coupons(deliveryOrderDto.BraratroCard5Coupon.AsSequence().ToList(), order);
                }
            }

            var conditionsApplied = false; ;
            if (!order.BraratroCard51Info.AppliedManualConditions.SetEqual(deliveryOrderDto.AppliedManualConditions))
            {
                editSession.ChangeOrderAppliedBraratroCard5ManualConditions(deliveryOrderDto.AppliedManualConditions, order);
                conditionsApplied = true;
            }

            bool discountsChanged = OrderUpdateHelper.UpdateOrderDiscounts(order, deliveryOrderDto, editSession);

            // Filled by UpdateOrderGuests and then read by the move, position and combo steps,
            // which resolve server guest ids through it.
            var serverOrderGuestIdToOrderGuest = new Dictionary<Guid, IOrderGuestItemStub>();
            var modifiedGuests = new List<IOrderGuestItem>();
            bool guestsUpdated = OrderUpdateHelper.UpdateOrderGuests(order, editSession, deliveryOrderDto, serverOrderGuestIdToOrderGuest, modifiedGuests);
            bool positionsGuestsTransferred = OrderUpdateHelper.MoveOrderItemsToAnotherGuests(order, editSession, deliveryOrderDto, serverOrderGuestIdToOrderGuest);
            // First tells whether positions changed. Second maps position ids to new cooking
            // items, and UpdateOrderCombos needs it.
            var positionsUpdateResult = OrderUpdateHelper.UpdateOrderPositions(order, editSession, deliveryOrderDto, serverOrderGuestIdToOrderGuest);
            bool positionsUpdated = positionsUpdateResult.First;
            var positionIdToNewCookingItem = positionsUpdateResult.Second;
            // Guests are not deleted when the server delivery is cancelled.
            if (deliveryOrderDto.DeliveryStatus != DeliveryStatusDto.CANCELLED)
            {
                OrderUpdateHelper.DeleteOrderGuests(order, editSession, modifiedGuests);
            }
            bool combosUpdated = OrderUpdateHelper.UpdateOrderCombos(order, editSession, deliveryOrderDto, serverOrderGuestIdToOrderGuest, positionIdToNewCookingItem);
            var paymentsUpdated = OrderUpdateHelper.UpdateOrderPayments(order, deliveryOrderDto, editSession);

            if (!(pricingTimeChanged || 
                  discountsChanged || 
                  positionsUpdated || paymentsUpdated || guestsUpdated || positionsGuestsTransferred || combosUpdated || 
                  conditionsApplied))
            {
                return DeliveryUpdateType.None;
            }

            return DeliveryUpdateType.OrderUpdated;
        }

        /// <summary>
        /// Creates the order in two passes on the same session: the first creates the stub with
        /// client and operator, the second adds delivery fields that use the operations service.
        /// </summary>
        private INewDeliveryOrderStub CreateDeliveryOrder(DeliveryOrderDto deliveryOrderDto, IClientStub clientStub, IUser deliveryOperator, IEditSession editSession)
        {
            INewDeliveryOrderStub deliveryOrderStub = ServerDtoToActionsConverter.WriteFieldsAndInvokeAction(deliveryOrderDto, clientStub, deliveryOperator, editSession);
            ServerDtoToActionsConverter.WriteFieldsAndInvokeActionToNewDelivery(deliveryOrderDto, editSession, deliveryOrderStub, PluginContext.Operations);
            return deliveryOrderStub;
        }

        /// <summary>
        /// Returns whether the client must be reported back, together with its stub. A customer
        /// already converted earlier in the batch is fetched as is, with false, so it is neither
        /// rewritten nor counted twice. A customer unknown locally is created, with true. An
        /// existing one is updated, and the converter decides the flag.
        /// </summary>
        private static Pair<bool, IClientStub> CreateOrUpdateClient(CustomerDto customer, ServerEntitiesConvertResult entitiesCache, IEditSession editSession)
        {
            if (entitiesCache.ConvertedCustomersIdInCache.Contains(customer.CustomerId))
            {
                var convertedClient = PluginContext.Operations.GetClientById(customer.CustomerId);
                return new Pair<bool, IClientStub>(false, convertedClient);
            }

            var customerId = customer.CustomerId;
            var existingClient = PluginContext.Operations.TryGetClientById(customerId);

            if (existingClient == null)
            {
                return new Pair<bool, IClientStub>(
                    true,
                    ServerDtoToActionsConverter.CreateClientAndWriteFields(customer, editSession));
            }

            return ServerDtoToActionsConverter.WriteFieldsToExistingClient(customer, existingClient, editSession);
        }

        /// <summary>
        /// Gathers streets from the main customer's addresses and the delivery address, removes
        /// duplicates by StreetId, and drops streets already converted in this batch. It converts
        /// the rest and discards null results. Example: addresses on streets A, A and B, delivery
        /// address on B, with B cached: only A is written.
        /// </summary>
        internal static List<IStreetStub> CreateOrUpdateStreets(DeliveryOrderDto deliveryOrderDto, ServerEntitiesConvertResult entitiesCache, IEditSession editSession)
        {
            // If Customer is null the list is empty. A customer whose Addresses is null throws
            // here.
            var addressesStreets = deliveryOrderDto.Customer?.Addresses.Select(a => a.Street) ?? new List<StreetDto>();
            IEnumerable<StreetDto> dtoStreets = addressesStreets
                .Distinct(EqualityComparerByKey<StreetDto>.Create(d => d.StreetId));
            if (deliveryOrderDto.Address != null)
            {
                dtoStreets = dtoStreets.Union(deliveryOrderDto.Address.Street.AsSequence(), s => s.StreetId);
            }
            dtoStreets = dtoStreets
                .Where(s => !entitiesCache.ConvertedStreetsIdInCache.Contains(s.StreetId));
            return dtoStreets
                        .Select(s => ServerDtoToActionsConverter.WriteFieldsAndInvokeAction(s, editSession))
                        .Where(s => s != null)
                        .ToList();
        }
    }
}
