extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
    using log4net;

    using Brarovo.CashServer.Services.Data.Orders;
    using IxteMex.Api.Common.Devices;
    using IxteMex.Api.Ipc;
    using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.V10Preview2.Data;
    using IxteMex.Api.V10Preview2.Extensions;

    /// <summary>
    /// Реализация обёртки обработчика идентификационных кодов.
    /// </summary>
    internal sealed partial class IdentifierCodeHandlerWrapper : IIdentifierCodeHandlerWrapper
    {
        /// <summary>
        /// Логирование.
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// Площадка плагина.
        /// </summary>
        private readonly IPluginHost plugin;

        private readonly IRemotableIdentifierCodeHandler identifierCodeHandler;

        /// <summary>
        /// Конструктор обертки обработчика идентификационных кодов.
        /// </summary>
        /// <param name="identifierCodeHandler">Обработчик идентификационных кодов.</param>
        /// <param name="log">Логирование.</param>
        /// <param name="plugin">Площадка плагина.</param>
        public IdentifierCodeHandlerWrapper(
                IRemotableIdentifierCodeHandler identifierCodeHandler,
                ILog log,
                IPluginHost plugin)
        {
            this.identifierCodeHandler = identifierCodeHandler;

            this.log = log;
            this.plugin = plugin;

            this.SourceKey = identifierCodeHandler.SourceKey;
            this.Description = identifierCodeHandler.Description;
        }

        /// <summary>
        /// Ключ обрабатываемого темплейта.
        /// </summary>
        public string SourceKey { get; }

        /// <summary>
        /// Отображаемое имя темплейта.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Проверяет поддержку попыток добавления, удаления марки для позиции заказа.
        /// </summary>
        /// <param name="order">Заказ, к которому относится позиция.</param>
        /// <param name="orderItem">Позиция заказа.</param>
        /// <param name="code">Код добавляемой, удаляемой марки (null в случае добавления кода, если способ несовместим).</param>
        /// <param name="isDeleteMark">Удалить марку для позиции (если true) иначе добавить код для позиции заказа.</param>
        /// <returns>Результат проверки попыток добавления, удаления марки для заказа.</returns>
        public IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IProductOrderItem orderItem, string code, bool isDeleteMark)
        {
            // A fresh Projector per call; its OrdersPrices, OrdersDiscounts and OrdersTaxes
            // dictionaries are looked up by the same order, so the order must be known to them or
            // the indexer throws.
            var projector = new Projector();

            var apiIdentifierCodeSupportResult = this.identifierCodeHandler.CheckIdentifierCodeSupport(
                                projector.CreateFrom(order),
                                projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                                code,
                                isDeleteMark);

            var result = apiIdentifierCodeSupportResult.ConvertFromApi();

            return result;
        }

        /// <summary>
        /// Проверяет поддержку попыток добавления, удаления марки для свойства позиции заказа.
        /// </summary>
        /// <param name="order">Заказ, к которому относится позиция.</param>
        /// <param name="modifierItem">Привязка свойства к заказу.</param>
        /// <param name="parentOrderItem">Родительская позиция заказа.</param>
        /// <param name="code">Код добавляемой, удаляемой марки (null в случае добавления кода, если способ несовместим).</param>
        /// <param name="isDeleteMark">Удалить марку для позиции (если true) иначе добавить код для позиции заказа.</param>
        /// <returns>Результат проверки попыток добавления, удаление марки для заказа.</returns>
        public IdentifierCodeSupportResult CheckIdentifierCodeSupport(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, string code, bool isDeleteMark)
        {
            var projector = new Projector();

            var resApiIdentifierCodeSupportResult = this.identifierCodeHandler.CheckIdentifierCodeSupport(
                projector.CreateFrom(order),
                projector.CreateFrom(modifierItem, parentOrderItem?.ProductSize, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                projector.CreateFrom(parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code,
                isDeleteMark);

            var result = resApiIdentifierCodeSupportResult.ConvertFromApi();

            return result;
        }

        /// <summary>
        /// The stored code goes to the plugin as the API's code; its verdict comes back as the server's
        /// result (as V10's wrapper).
        /// </summary>
        public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IProductOrderItem orderItem, OrderItemIdentifierCode code)
        {
            var projector = new Projector();
            return this.identifierCodeHandler.VerifyIdentifierCode(
                projector.CreateFrom(order),
                projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code.ConvertToApi())
                .ConvertToBrarovo();
        }

        public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, OrderItemIdentifierCode code)
        {
            var projector = new Projector();
            return this.identifierCodeHandler.VerifyIdentifierCode(
                projector.CreateFrom(order),
                projector.CreateFrom(modifierItem, parentOrderItem?.ProductSize, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                projector.CreateFrom(parentOrderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
                code.ConvertToApi())
                .ConvertToBrarovo();
        }
    }
}
