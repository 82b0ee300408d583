using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Kitchen.Helpers
{
    /// <summary>
    /// Помогает отобрать блюда кухонного заказа с отложенным приготовлением для которых стоит поставить время начала приготовления ("закинуть ложку"). </br>
    /// - не стоит закидывать ложку для блюда у которого до планируемого конца приготовления осталось слишком много времени. </br>
    /// - не стоит закидывать ложку для блюда у которого рассчетное время начала приготовления существует (т.е. решение уже было принято/или кухня вручную запустила блюдо) </br>
    /// - не стоит закидывать ложку для блюда готового или уже приготовленного
    /// </summary>
    internal static class KitchenDelayedCookingItemsSelectorHelper
    {
        /// <summary>
        /// Следует ли указать расчетное время начала приготовления блюда у отложенного кухонного заказа ("закинуть ложку")
        /// </summary>
        /// <param name="estimatedCookingBeginTime">Расчетное время начала приготовления</param>
        /// <param name="processingStatus">Статус обработки</param>
        /// <param name="cookingTime">Время приготовления</param>
        /// <param name="estimatedCompleteTime">Расчетное время завершения приготовления кухонного заказа с отложенным приготовлением</param>
        /// <param name="now">Текущее время</param>
        /// <returns>Следует ли указать расчетное время начала приготовления блюда у отложенного кухонного заказа</returns>
        internal static bool ShouldSetEstimatedCookingBeginTime(
            DateTime? estimatedCookingBeginTime, ProductProcessingStatus processingStatus, TimeSpan cookingTime, DateTime estimatedCompleteTime, DateTime now)
        {
            // All three conditions must hold: no begin time yet, the dish is neither Ready nor
            // Cooked, and the latest start moment has arrived. Example: complete at 19:00 with a
            // 25 minute cooking time gives 18:35, so at 18:35 or later this returns true and at
            // 18:34 it returns false.
            return !estimatedCookingBeginTime.HasValue
                   && !processingStatus.In(ProductProcessingStatus.Processed, ProductProcessingStatus.Processed)
                   && (estimatedCompleteTime - cookingTime <= now);
        }
    }
}
