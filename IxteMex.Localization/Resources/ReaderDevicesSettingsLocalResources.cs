namespace IxteMex.Localization.Resources
{
    public class ReaderDevicesSettingsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("ReaderDevicesSettingsLocalResources.resx", "IxteMex.Localization.Resources.ReaderDevicesSettingsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string MaskTypeMask
        {
            get
            {
                return Localizer.GetStringFromResources("MaskTypeMask");
            }
        }
        public static string MaskTypePrefixSuffix
        {
            get
            {
                return Localizer.GetStringFromResources("MaskTypePrefixSuffix");
            }
        }
        public static string MaskTypeRegex
        {
            get
            {
                return Localizer.GetStringFromResources("MaskTypeRegex");
            }
        }
        public static string ReaderDeviceAddAutomaticallyInfo
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceAddAutomaticallyInfo");
            }
        }
        public static string ReaderDeviceAddManuallyWarning
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceAddManuallyWarning");
            }
        }
        public static string ReaderDeviceCaseConversionAutoDetect
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceCaseConversionAutoDetect");
            }
        }
        public static string ReaderDeviceCaseConversionLower
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceCaseConversionLower");
            }
        }
        public static string ReaderDeviceCaseConversionNoConversion
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceCaseConversionNoConversion");
            }
        }
        public static string ReaderDeviceCaseConversionUpper
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceCaseConversionUpper");
            }
        }
        public static string ReaderDeviceRemoveConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceRemoveConfirmation");
            }
        }
        public static string ReaderDeviceRemoveConfirmationTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceRemoveConfirmationTitle");
            }
        }
        public static string ReaderDeviceTypeBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceTypeBarcode");
            }
        }
        public static string ReaderDeviceTypeKeyboard
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceTypeKeyboard");
            }
        }
        public static string ReaderDeviceTypeMagnetCard
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceTypeMagnetCard");
            }
        }
        public static string ReaderDeviceTypeWaiterLock
        {
            get
            {
                return Localizer.GetStringFromResources("ReaderDeviceTypeWaiterLock");
            }
        }
    }
}
