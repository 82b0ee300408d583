namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    using System;

    using Model;

    using ValueConverters;

    public static class ClosedOrderBaseModelExtensions
    {
        #region InfoItems
        /// <summary>
        /// The converter is created lazily and cached for the process. The unsynchronized null
        /// check may create it twice when called from several threads, which only wastes one
        /// instance.
        /// </summary>
        private static DecimalToMoneyConverter decimalToMoneyConverter;

        /// <summary>
        /// Добавляет в заказ чека текстовый элемент.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="text">Текст</param>
        public static void AddTextInfoItem(this IClosedOrderBaseModel order, string text)
        {
            // Items are appended, so the order of these calls sets the line order on the
            // closed-order receipt.
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderTextInfoItemModel(text));
        }

        /// <summary>
        /// Добавляет в заказ чека жирный текстовый элемент.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="text">Текст</param>
        public static void AddBoldTextInfoItem(this IClosedOrderBaseModel order, string text)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderBoldTextInfoItemModel(text));
        }

        /// <summary>
        /// Добавляет в заказ чека заголовок.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="header">Заголовок</param>
        public static void AddHeaderInfoItem(this IClosedOrderBaseModel order, string header)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderHeaderInfoItemModel(header));
        }

        /// <summary>
        /// Добавляет в заказ чека подзаголовок.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="subheader">Подзаголовок</param>
        public static void AddSubHeaderInfoItem(this IClosedOrderBaseModel order, string subheader)
        {
            order.InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderSubHeaderInfoItemModel(subheader));
        }

        /// <summary>
        /// Преобразует десятичную дробь в денежную строку.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="amount">Денежное значение.</param>
        /// <returns>Форматированная денежная строка.</returns>
        public static string ConvertDecimalToMoney(this IClosedOrderBaseModel order, decimal amount)
        {
            if (decimalToMoneyConverter == null)
            {
                decimalToMoneyConverter = new DecimalToMoneyConverter();
            }

            // The current UI culture decides the money format. A null result means the converter
            // did not return a string.
            return decimalToMoneyConverter.Convert(amount, typeof(String), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
        }
        #endregion
    }
}
