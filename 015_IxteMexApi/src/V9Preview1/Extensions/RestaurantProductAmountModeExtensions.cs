using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrarovoData = Brarovo.Data;
using BrarovoDataAssortment = IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Адаптер для значения перечислимого типа ProductAmountMode.
    /// </summary>
    internal static class RestaurantProductAmountModeExtensions
    {
        /// <summary>
        /// Сопоставление значений типа ProductAmountMode.
        /// </summary>
        private static readonly Dictionary<BrarovoData.FractionalProductAmountMode, BrarovoDataAssortment.FractionalProductAmountMode> ServerToApiFractionalProductAmountMode =
            new Dictionary<BrarovoData.FractionalProductAmountMode, BrarovoDataAssortment.FractionalProductAmountMode>
            {
                { BrarovoData.FractionalProductAmountMode.ALLOWED, BrarovoDataAssortment.FractionalProductAmountMode.FractionalPermitted },
                { BrarovoData.FractionalProductAmountMode.DENIED, BrarovoDataAssortment.FractionalProductAmountMode.IntergerOnly },
                { BrarovoData.FractionalProductAmountMode.WEIGHT_ONLY, BrarovoDataAssortment.FractionalProductAmountMode.WeightOnly }
            };

        /// <summary>
        /// Преобразует перечислимый тип Brarovo в перечислимый тип Front.Automation.
        /// </summary>
        /// <param name="amountMode">Преобразуемое значение.</param>
        /// <returns>Результат преобразования.</returns>
        public static BrarovoDataAssortment.FractionalProductAmountMode ToApiFractionalProductAmountMode(this BrarovoData.FractionalProductAmountMode amountMode) => ServerToApiFractionalProductAmountMode[amountMode];
    }
}
