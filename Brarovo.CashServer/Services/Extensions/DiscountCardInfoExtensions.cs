namespace Brarovo.CashServer.Services.Extensions
{
    using Data;

    /// <summary>
    /// IDiscountCardInfo extensions
    /// </summary>
    public static class DiscountCardInfoExtensions
    {
        /// <summary>
        /// Получить закрытый номер карты лояльности для вывода в чек.
        /// Например: *****222 
        /// </summary>
        /// <param name="cardInfo">Карта лояльности</param>
        /// <returns>Закрытый номер карты лояльности для вывода в чек</returns>
        public static string GetMaskedCardNumber(this IDiscountCardInfo cardInfo)
        {
            if (cardInfo == null)
            {
                throw new System.ArgumentNullException("cardInfo");
            }

            // An empty card number, or a type that prints no digits, gives an empty string.
            // GetOwnerInformation then shows the owner name alone.
            if (string.IsNullOrEmpty(cardInfo.Card) || cardInfo.Type.NumOfPrintedDigits <= 0)
                return string.Empty;
            // Example: card "12345222" with 3 printed digits gives notPrintedCount 5, keeps "222"
            // and pads it back to 8 characters as "*****222".
            int notPrintedCount = cardInfo.Card.Length - cardInfo.Type.NumOfPrintedDigits;
            // When the number is no longer than the printed digit count, it is returned unmasked.
            if (notPrintedCount <= 0) return cardInfo.Card;
            return cardInfo.Card.Substring(notPrintedCount).PadLeft(cardInfo.Card.Length, '*');
        }

        /// <summary>
        /// Получить строку с ФИО владельца и закрытого номера карты
        /// </summary>
        /// <param name="cardInfo">Карта лояльности</param>
        /// <returns>Строку с ФИО владельца и закрытого номера карты</returns>
        public static string GetOwnerInformation(this IDiscountCardInfo cardInfo)
        {
            if (cardInfo == null)
            {
                throw new System.ArgumentNullException("cardInfo");
            }

            // GetMaskedCardNumber never returns null, so Length is always safe to read here.
            string cardNumber = cardInfo.GetMaskedCardNumber();
            return cardNumber.Length > 0 ? $"{cardInfo.OwnerName} ({cardNumber})" : cardInfo.OwnerName;
        }
    }
}
