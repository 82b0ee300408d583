/*
 * String constants naming card kinds; the values differ from the field names, so LuckyTicket is
 * stored as lt.
 */
namespace Brarovo.CashServer.Services.Data
{
    public static class CardTypes
    {
        public const string Auth = "auth";
        public const string AuthGuest = "authGuest";
        public const string Discount = "discount";
        public const string LuckyTicket = "lt";
        public const string  SubstitutionCard = "substitution";
        public const string General = "general";
        public const string BraratroCard5 = "braratroCard5";
    }
}
