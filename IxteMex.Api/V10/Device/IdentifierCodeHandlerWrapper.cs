/*
 * Adapts a plugin's identifier-code handler for order items and their modifiers. Each check or
 * verify call projects the order and the item into API forms with a fresh Projector, calls the
 * plugin, and converts the answer back to the server's result type. SourceKey and Description are
 * read from the handler once at construction.
 */
using IxteMex.Api.Common.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using log4net;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.V10.Device
{
    internal sealed partial class IdentifierCodeHandlerWrapper : IIdentifierCodeHandlerWrapper
    {
        private readonly ILog log;
        private readonly IPluginHost plugin;
        private readonly IRemotableIdentifierCodeHandler identifierCodeHandler;

        /// <summary>
        /// SourceKey and Description are read from the handler once here and kept, so they stay
        /// fixed for this wrapper.
        /// </summary>
        public IdentifierCodeHandlerWrapper(IRemotableIdentifierCodeHandler identifierCodeHandler, ILog log, IPluginHost plugin)
        {
            this.identifierCodeHandler = identifierCodeHandler;
            this.log = log;
            this.plugin = plugin;
            SourceKey = identifierCodeHandler.SourceKey;
            Description = identifierCodeHandler.Description;
        }

        public string SourceKey { get; }

        public string Description { get; }

        public IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IProductOrderItem orderItem, string code, bool isDeleteMark)
        {
            // C# evaluates arguments left to right, so the order is projected before this same
            // projector's OrdersPrices, OrdersDiscounts and OrdersTaxes entries for it are read
            // for the item.
            var projector = new Projector();
            // ConvertFromApi turns the plugin's support answer into the server's
            // IdentifierCodeSupportResult.
            return identifierCodeHandler.CheckIdentifierCodeSupport(
                projector.CreateFrom(order),
                projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]), code, isDeleteMark)
                .ConvertFromApi();
        }

        /// <summary>
        /// For a modifier, the modifier is projected with the parent's ProductSize, or null when
        /// there is no parent item. The parent item is projected too, so the plugin receives the
        /// order, the modifier and its parent.
        /// </summary>
        public IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, string code, bool isDeleteMark)
        {
            var projector = new Projector();
            return identifierCodeHandler.CheckIdentifierCodeSupport(
                projector.CreateFrom(order),
                projector.CreateFrom(modifierItem,
                    parentOrderItem?.ProductSize,
                    order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                projector.CreateFrom(parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code, isDeleteMark)
                .ConvertFromApi();
        }

        /// <summary>
        /// The stored code goes to the plugin as the API's code; its verdict comes back as the server's
        /// result (OrderItemIdentifierCodeExtensions convert both ways).
        /// </summary>
        public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IProductOrderItem orderItem, OrderItemIdentifierCode code)
        {
            // One projector serves the order, the item, and the price, discount and tax lookups
            // keyed by that order.
            var projector = new Projector();
            return identifierCodeHandler.VerifyIdentifierCode(
                projector.CreateFrom(order),
                projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code.ConvertToApi())
                .ConvertToBrarovo();
        }

        /// <summary>
        /// Same projection as the modifier overload of CheckIdentifierCodeSupport, but it passes
        /// the stored code converted for the plugin instead of a raw string and delete flag.
        /// </summary>
        public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, OrderItemIdentifierCode code)
        {
            var projector = new Projector();
            return identifierCodeHandler.VerifyIdentifierCode(
                projector.CreateFrom(order),
                projector.CreateFrom(modifierItem,
                    parentOrderItem?.ProductSize,
                    order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                projector.CreateFrom(parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code.ConvertToApi())
                .ConvertToBrarovo();
        }
    }
}
