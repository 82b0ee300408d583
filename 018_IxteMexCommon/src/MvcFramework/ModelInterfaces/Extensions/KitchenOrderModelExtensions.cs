namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    using System;
    using Kitchen;

    public static class KitchenOrderModelExtensions
    {
        #region Methods
        /// <summary>
        /// Implicitly converts the specified <paramref name="kitchenOrderModel"/>
        /// to <see cref="string"/> type representation for logging.
        /// </summary>
        /// <param name="kitchenOrderModel">
        /// The kitchen order model.
        /// </param>
        /// <returns>
        /// An <see cref="string"/> that represents the specified <paramref name="kitchenOrderModel"/> for logging.
        /// </returns>
        public static String ToLogString(this IKitchenOrderModel kitchenOrderModel)
        {
            // The number is for reading and the Id for matching, so log entries can be traced to a
            // single order.
            return $"order {kitchenOrderModel.Number} ({kitchenOrderModel.Id})";
        }
        #endregion
    }
}
