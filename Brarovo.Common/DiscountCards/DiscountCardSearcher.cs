/*
 * Matches a card number against a template that is either an exact number or a pattern where *
 * stands for any run of characters and ? for exactly one character.
 */
using System;
using System.Text.RegularExpressions;

namespace Brarovo.Common.DiscountCards
{
    public static class DiscountCardSearcher
    {
        public static bool IsMatch(string cardTemplate, string cardNumber)
        {
            if (cardNumber == null)
            {
                throw new ArgumentNullException(nameof(cardNumber));
            }

            if (string.IsNullOrEmpty(cardTemplate))
            {
                return false;
            }

            // Exact equality is tried first, and a template is only turned into a regex when it
            // contains a wildcard.
            return cardTemplate == cardNumber ||
                   IsCardGroup(cardTemplate) && CardMatchingType(cardTemplate).IsMatch(cardNumber);
        }

        /// <summary>
        /// Является ли номер карты неким шаблоном.
        /// </summary>
        public static bool IsCardGroup(string cardTemplate)
        {
            if (cardTemplate == null)
            {
                throw new ArgumentNullException(nameof(cardTemplate));
            }

            return cardTemplate.Contains("*") || cardTemplate.Contains("?");
        }

        /// <summary>
        /// Возвращает грубый регэксп для введенного шаблона карты номера.
        /// </summary>
        private static Regex CardMatchingType(string cardTemplate)
        {
            if (cardTemplate == null)
            {
                throw new ArgumentNullException(nameof(cardTemplate));
            }

            // Other regex characters are escaped. For template 12?4*, the escaped text 12\?4\*
            // becomes ^12.4.*$, which matches 1234 and 12x4567 but not 124.
            return new Regex($"^{Regex.Escape(cardTemplate).Replace(Regex.Escape("*"), ".*").Replace(Regex.Escape("?"), ".")}$", RegexOptions.Compiled);
        }
    }
}
