/*
 * Extension helpers that append info items to a closed order's InfoItems collection and format
 * decimal amounts as money text. Each Add method asks the shared ModelFactoryBase instance for a
 * ready-made item model and appends it, so items appear in the order the calls are made.
 * ConvertDecimalToMoney shares one lazily created DecimalToMoneyConverter across all calls.
 */
using System.Globalization;
using System.Windows;
using IxteMex.Common.Ui.ValueConverters;
using IxteMex.Model;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class ClosedOrderBaseModelExtensions
    {
        /// <summary>
        /// Stays null until the first ConvertDecimalToMoney call creates it, and is reused for
        /// every call after that.
        /// </summary>
        private static DecimalToMoneyConverter decimalToMoneyConverter;

        public static void AddTextInfoItem(this IClosedOrderBaseModel order, string text)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderTextInfoItemModel(text));
        }

        public static void AddBoldTextInfoItem(this IClosedOrderBaseModel order, string text)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderBoldTextInfoItemModel(text));
        }

        public static void AddHeaderInfoItem(this IClosedOrderBaseModel order, string header)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderHeaderInfoItemModel(header));
        }

        public static void AddPaymentHeaderInfoItem(this IClosedOrderBaseModel order, string header, bool receiptWasPrinted, bool receiptWasSentToEmail, bool receiptWasSentBySms)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderPaymentHeaderInfoItemModel(header, receiptWasPrinted, receiptWasSentToEmail, receiptWasSentBySms));
        }

        public static void AddSubHeaderInfoItem(this IClosedOrderBaseModel order, string subheader)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderSubHeaderInfoItemModel(subheader));
        }

        public static string ConvertDecimalToMoney(this IClosedOrderBaseModel order, decimal amount)
        {
            if (decimalToMoneyConverter == null)
            {
                decimalToMoneyConverter = new DecimalToMoneyConverter();
            }

            // Asks for a string result with no converter parameter; the cast uses as, so a result
            // that is not a string comes back as null rather than throwing.
            return decimalToMoneyConverter.Convert(amount, typeof(string), null, CultureInfo.CurrentUICulture) as string;
        }
    }
}
