/*
 * Turns a refund cheque model into five fiscal tags in a fixed order: fiscal sign, registration
 * number, date-time, sum and offline flag. A null model, date, time of day, sum or offline flag
 * throws ArgumentNullException naming that property before any tag is built.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Extensions
{
    /// <summary>
    /// Методы расширения для работы с моделью <see cref="IKzRefundChequeInfoModel"/>
    /// </summary>
    public static class KzRefundChequeInfoModelExtensions
    {
        /// <summary>
        /// Возвращает фискальные теги KZ для модели чека возврата.
        /// </summary>
        public static List<FiscalTag> ToFiscalTags(this IKzRefundChequeInfoModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (model.Date == null)
                throw new ArgumentNullException(nameof(model.Date));
            if (model.TimeOfDay == null)
                throw new ArgumentNullException(nameof(model.TimeOfDay));
            if (model.Sum == null)
                throw new ArgumentNullException(nameof(model.Sum));
            if (model.Offline == null)
                throw new ArgumentNullException(nameof(model.Offline));

            // The date's own time part is dropped and the time of day is added, so any date plus
            // 14:05:09 formats as 'dd.MM.yyyy 14:05:09' on the 24-hour clock.
            var dateTime = model.Date.Value.Date + model.TimeOfDay.Value;
            var dateString = dateTime.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            // Invariant culture gives a dot separator and two decimals, e.g. 1234.5 becomes
            // '1234.50'.
            var sumString = model.Sum.Value.ToString("0.00", CultureInfo.InvariantCulture);
            var offlineString = model.Offline.Value ? "да" : "нет";

            return new List<FiscalTag>(5)
            {
                new FiscalTag(398001, model.FiscalSign, null),
                new FiscalTag(398002, model.RegistrationNumber, null),
                new FiscalTag(398003, dateString, null),
                new FiscalTag(398004, sumString, null),
                new FiscalTag(398005, offlineString, null),
            };
        }
    }
}
