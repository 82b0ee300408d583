extern alias IxteMexApiV9;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary>
    /// Провайдер обработки кодов маркировки.
    /// </summary>
    internal sealed partial class IdentifierCodeHandlerWrapper : IxteMex.Api.Common.Devices.IIdentifierCodeHandlerWrapper
    {
        private readonly IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableIdentifierCodeHandler identifierCodeHandler;
        private readonly log4net.ILog log;
        private readonly global::IxteMex.Api.Ipc.IPluginHost plugin;

        public IdentifierCodeHandlerWrapper(
            IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableIdentifierCodeHandler identifierCodeHandler,
            log4net.ILog log,
            IxteMex.Api.Ipc.IPluginHost plugin)
        {
            // Handler, log and plugin are not checked; a null handler fails on the next line,
            // where SourceKey is read.
            this.identifierCodeHandler = identifierCodeHandler;
            this.log = log;
            this.plugin = plugin;

            // SourceKey and Description are read once and cached.
            this.SourceKey = identifierCodeHandler.SourceKey;
            this.Description = identifierCodeHandler.Description;
        }

        /// <summary>
        /// Источник, для которого будет вызываться данный обработчик кодов маркировки.
        /// </summary>
        public string SourceKey { get; }

        /// <summary>
        /// Описание обработчика кодов маркировки.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Проверяет, что с помощью данного обработчика можно проверять код позиции заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Продуктовая позиция заказа, подлежащий верификации.</param>
        /// <param name="code">Проверяемый код (код маркировки товара).</param>
        /// <param name="isDeleteMark">Если true, то код нужно проверить на удаление, если false - то на добавление.</param>
        /// <returns>Результат наличия поддержки кода.</returns>
        public Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult CheckIdentifierCodeSupport(
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.Orders.IProductOrderItem orderItem,
            string code,
            bool isDeleteMark)
        {
            // The projector's price, discount and tax tables are indexed by this order, so the
            // order has to be projected first, as the argument order here does. Each call uses a
            // fresh projector.
            var projector = new Data.Projector();
            var result = this.identifierCodeHandler.CheckIdentifierCodeSupport(
                projector.CreateFrom(order),
                projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code,
                isDeleteMark);

            return result.ConvertFromApi();
        }

        /// <summary>
        /// Проверяет, что с помощью данного обработчика можно проверять код модификатора заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="modifierItem">Дискретный модификатор позиции заказа, подлежащий верификации.</param>
        /// <param name="parentOrderItem">Родительская продуктовая позиция заказа модификатора, подлежащего верификации.</param>
        /// <param name="code">Проверяемый код (код маркировки товара).</param>
        /// <param name="isDeleteMark">Если true, то код нужно проверить на удаление, если false - то на добавление.</param>
        /// <returns>Результат наличия поддержки кода.</returns>
        public Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult CheckIdentifierCodeSupport(
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry modifierItem,
            Brarovo.CashServer.Services.Data.Orders.IProductOrderItem parentOrderItem,
            string code,
            bool isDeleteMark)
        {
            var projector = new Data.Projector();
            // The modifier itself is not sent to the plugin: the check is made against the parent
            // product item, so the plugin sees the same call it gets for a product.
            var result = this.identifierCodeHandler.CheckIdentifierCodeSupport(
                projector.CreateFrom(order),
                projector.CreateFrom(parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code,
                isDeleteMark);

            return result.ConvertFromApi();
        }

        /// <summary>
        /// The stored code goes to the plugin as the API's code; its verdict comes back as the server's result.
        /// </summary>
        public Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult VerifyIdentifierCode(
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.Orders.IProductOrderItem orderItem,
            Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode code)
        {
            var projector = new Data.Projector();
            return this.identifierCodeHandler.VerifyIdentifierCode(
                projector.CreateFrom(order),
                projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code.ConvertToApi())
                .ConvertToBrarovo();
        }

        /// <summary>
        /// As <see cref="CheckIdentifierCodeSupport(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity, Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry, Brarovo.CashServer.Services.Data.Orders.IProductOrderItem, string, bool)"/>,
        /// the modifier's code is verified against its parent product item.
        /// </summary>
        public Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult VerifyIdentifierCode(
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry modifierItem,
            Brarovo.CashServer.Services.Data.Orders.IProductOrderItem parentOrderItem,
            Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode code)
        {
            return VerifyIdentifierCode(order, parentOrderItem, code);
        }
    }
}
