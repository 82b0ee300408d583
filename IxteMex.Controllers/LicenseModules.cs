namespace IxteMex.Controllers
{
    /// <summary>
    /// Licence module ids that the front's controllers check with License.IsModulePresent.
    /// </summary>
    internal static class LicenseModules
    {
        // No file numbers this module; the number is a choice (no other module id uses it).
        public const int Guests = 90000103;
    }
}
