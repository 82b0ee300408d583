namespace IxteMex.Model
{
    /// <summary>
    /// Licence module ids that the front's models check with License.IsModulePresent.
    /// </summary>
    public static class Module
    {
        // No file numbers this module; the number is a choice (no other module id uses it).
        public const int LoyaltyGuestDB = 90000101;
    }
}
