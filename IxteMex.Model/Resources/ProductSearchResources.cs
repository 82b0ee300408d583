namespace IxteMex.Model.Resources
{
    /// <summary>
    /// How the product search shows what a product was found by (its texts are
    /// IxteMex.Localization/Resources/ProductSearchResources.resx).
    /// </summary>
    public class ProductSearchResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("ProductSearchResources.resx", "IxteMex.Localization.Resources.ProductSearchResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string FoundByBarCodeTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("FoundByBarCodeTemplate");
            }
        }
        public static string FoundByFastCodeTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("FoundByFastCodeTemplate");
            }
        }
        public static string FoundByNumberTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("FoundByNumberTemplate");
            }
        }
    }
}
