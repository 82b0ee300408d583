namespace IxteMex.Localization.Resources
{
    /// <summary>
    /// Texts of the product split screen: why a split formula is refused, and the products left
    /// whole in an equal split.
    /// </summary>
    public class SplitProductResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("SplitProductResources.resx", "IxteMex.Localization.Resources.SplitProductResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string InvalidFractionAmount
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidFractionAmount");
            }
        }
        public static string InvalidIntegerAmount
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidIntegerAmount");
            }
        }
        public static string SplitUpIntoTwoEqualPartsWithoutMarkProduct
        {
            get
            {
                return Localizer.GetStringFromResources("SplitUpIntoTwoEqualPartsWithoutMarkProduct");
            }
        }
    }
}
