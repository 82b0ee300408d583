extern alias IxteMexApiV8;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.OperationContexts;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Расширения для рантайм контекстов событий связанных с окном оплаты 
    /// </summary>
    internal static class PaymentScreenUpdatedContextExtensions
    {
        #region Private static fields

        /// <summary>
        /// Словарь, хранящий соотнесения режимов раздельной оплаты из ядра API в режимы из API плагина
        /// </summary>
        private static readonly Dictionary<PaymentSplitMode, IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode> ServerPaymentSplitModeToApiPaymentSplitMode =
            new Dictionary<PaymentSplitMode, IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode>
            {
                { PaymentSplitMode.WholeOrder, IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode.None },
                { PaymentSplitMode.SplitByDish, IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode.Itemized },
                { PaymentSplitMode.PositionCountBased, IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode.PositionCountBased }
            };

        #endregion

        /// <summary>
        /// Конвертировать режим раздельной оплаты сервера в режим плагина
        /// </summary>
        /// <param name="paymentSplitMode">Режим оплаты, как его представляет сервер</param>
        /// <returns>Режим оплаты, как его представляет плагин</returns>
        public static IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode ToApiPaymentSplitMode(this PaymentSplitMode paymentSplitMode)
        {
            // The indexer throws KeyNotFoundException for any split mode missing from the map, so
            // new server modes must be added to the dictionary.
            return ServerPaymentSplitModeToApiPaymentSplitMode[paymentSplitMode];
        }

        /// <summary>
        /// Конвертировать список данных о гостях платящих по счету из внутреннего формата api в публичный
        /// </summary>
        /// <param name="paymentScreenGuestInfos">Гости</param>
        public static IReadOnlyCollection<PaymentScreenGuestInfo> ToApiPaymentScreenGuestInfo(this
            IReadOnlyCollection<Brarovo.CashServer.Services.Api.PaymentScreenGuestInfo> paymentScreenGuestInfos)
        {
            // Builds a new array each call, so callers receive a snapshot that later changes to
            // the source collection do not affect.
            return paymentScreenGuestInfos
                .Select(x => new PaymentScreenGuestInfo(x.GuestId, x.ResultSum, x.IsEInvoice, x.IsProcessed))
                .ToArray();
        }
    }
}
