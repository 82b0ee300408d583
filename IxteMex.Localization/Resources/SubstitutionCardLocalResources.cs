namespace IxteMex.Localization.Resources
{
    public class SubstitutionCardLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("SubstitutionCardLocalResources.resx", "IxteMex.Localization.Resources.SubstitutionCardLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string ClosingPersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("ClosingPersonalSession");
            }
        }
        public static string ConfirmClosePersonalSessionAndRemoveSubstCard
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmClosePersonalSessionAndRemoveSubstCard");
            }
        }
    }
}
