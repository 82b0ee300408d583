namespace IxteMex.Model.PersonalInformation
{
    /// <summary>
    /// Licence module ids that the personal information models check with License.IsModulePresent.
    /// </summary>
    public static class LicenseModuleType
    {
        // No file numbers this module; the number is a choice (no other module id uses it).
        public const int Cash = 90000102;
    }
}
