/*
 * Exposes localized text for operations on EGAIS marks, such as canceling or unsealing a product,
 * reading a barcode and reporting errors, as static string properties. A single shared localizer
 * is built once from a resource file name, a resource base name and the executing assembly. Every
 * property getter passes that localizer a fixed key equal to the property's own name and returns
 * the resulting string. Callers need no setup: the first use of any property initializes the
 * localizer before the lookup runs.
 */
namespace IxteMex.Localization.Resources
{
    /// <summary>
    /// Holds only static members, so callers read the properties through the class name and an
    /// instance adds nothing.
    /// </summary>
    public class EgaisMarkOperationsLocalResources
    {
        /// <summary>
        /// Static readonly, so it is created once when the class is first used and shared by every
        /// getter below; the base name matches this class's namespace-qualified name, and the
        /// assembly passed is the one containing this code.
        /// </summary>
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("EgaisMarkOperationsLocalResources.resx", "IxteMex.Localization.Resources.EgaisMarkOperationsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CancelingEgaisProduct
        {
            get
            {
                // The lookup runs on each read and nothing is cached here, so a string can change
                // between reads if the localizer's result changes.
                return Localizer.GetStringFromResources("CancelingEgaisProduct");
            }
        }
        public static string CantCancelEgaisProduct
        {
            get
            {
                return Localizer.GetStringFromResources("CantCancelEgaisProduct");
            }
        }
        public static string CantCancelServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("CantCancelServerUnavailable");
            }
        }
        public static string CantFindAlcCode
        {
            get
            {
                return Localizer.GetStringFromResources("CantFindAlcCode");
            }
        }
        public static string CantFindEgaisProduct
        {
            get
            {
                return Localizer.GetStringFromResources("CantFindEgaisProduct");
            }
        }
        public static string EgaisAlcCode
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisAlcCode");
            }
        }
        /// <summary>
        /// The key literal, not the property name, decides which resource entry is read; renaming
        /// the property leaves the lookup unchanged.
        /// </summary>
        public static string EgaisCountOperations
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisCountOperations");
            }
        }
        public static string EgaisMarkCancelSuccessfull
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkCancelSuccessfull");
            }
        }
        public static string EgaisMarkOperationsViewTitle
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkOperationsViewTitle");
            }
        }
        public static string EgaisMarkUnsealSuccessfull
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkUnsealSuccessfull");
            }
        }
        public static string EgaisOperation
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisOperation");
            }
        }
        public static string EgaisOrganization
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisOrganization");
            }
        }
        public static string EgaisReturnTare
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisReturnTare");
            }
        }
        /// <summary>
        /// This text and the one below describe opposite tare states and are separate keys, so each
        /// needs its own entry in the resource file.
        /// </summary>
        public static string EgaisTareAlreadyUnsealed
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisTareAlreadyUnsealed");
            }
        }
        public static string EgaisTareNotYetUnsealed
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisTareNotYetUnsealed");
            }
        }
        public static string EgaisUnsealTare
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisUnsealTare");
            }
        }
        public static string EgaisWriteoffType
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisWriteoffType");
            }
        }
        public static string ErrorReadBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorReadBarcode");
            }
        }
        public static string ReadingBarCode
        {
            get
            {
                return Localizer.GetStringFromResources("ReadingBarCode");
            }
        }
        public static string UnsealingEgaisProduct
        {
            get
            {
                // Each getter follows the same pattern; a new string needs a property here and a
                // matching key in the resource file.
                return Localizer.GetStringFromResources("UnsealingEgaisProduct");
            }
        }
    }
}
