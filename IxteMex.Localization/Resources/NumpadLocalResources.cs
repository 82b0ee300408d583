namespace IxteMex.Localization.Resources
{
    public class NumpadLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("NumpadLocalResources.resx", "IxteMex.Localization.Resources.NumpadLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string Numeric
        {
            get
            {
                return Localizer.GetStringFromResources("Numeric");
            }
        }
    }
}
