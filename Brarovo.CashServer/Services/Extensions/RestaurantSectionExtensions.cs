/*
 * Derives service-cheque printing decisions and a log label for a restaurant section, with the
 * summary-cheque check building on the print-before-cooking check.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class RestaurantSectionExtensions
    {
        /// <summary>
        /// A non-kitchen section always prints before cooking. A kitchen section does so only when
        /// its cooking scenario needs a service cheque.
        /// </summary>
        public static bool IsPrintBeforeCooking(this IRestaurantSection section)
        {
            return !section.IsKitchen || section.CookingScenario.NeedPrintServiceCheque();
        }

        /// <summary>
        /// The summary flag alone is not enough; printing before cooking must also hold.
        /// </summary>
        public static bool ShouldPrintSummaryServiceCheque(this IRestaurantSection section)
        {
            return section.IsPrintBeforeCooking() && section.SummaryServiceCheque;
        }

        public static string ToLogString(this IRestaurantSection section)
        {
            return string.Format(
                "restaurant section {0} ({1})",
                section.Name,
                section.Id);
        }
    }
}
