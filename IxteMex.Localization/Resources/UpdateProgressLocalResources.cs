namespace IxteMex.Localization.Resources
{
    public class UpdateProgressLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("UpdateProgressLocalResources.resx", "IxteMex.Localization.Resources.UpdateProgressLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CancelConfirmationMessage
        {
            get
            {
                return Localizer.GetStringFromResources("CancelConfirmationMessage");
            }
        }
        public static string CancelationWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CancelationWindowTitle");
            }
        }
        public static string DownloadingExecutable
        {
            get
            {
                return Localizer.GetStringFromResources("DownloadingExecutable");
            }
        }
        public static string ErrorDownloadingInstllerExecutable
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorDownloadingInstllerExecutable");
            }
        }
        public static string ErrorRetrievingUpdateInfo
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorRetrievingUpdateInfo");
            }
        }
        public static string ExecutingInstaller
        {
            get
            {
                return Localizer.GetStringFromResources("ExecutingInstaller");
            }
        }
        public static string PauseOperation
        {
            get
            {
                return Localizer.GetStringFromResources("PauseOperation");
            }
        }
        public static string PreparingToUpgradeStatusBarMessage
        {
            get
            {
                return Localizer.GetStringFromResources("PreparingToUpgradeStatusBarMessage");
            }
        }
        public static string RetrievingVersionInfo
        {
            get
            {
                return Localizer.GetStringFromResources("RetrievingVersionInfo");
            }
        }
        public static string UpdateDownloadProgressMessage
        {
            get
            {
                return Localizer.GetStringFromResources("UpdateDownloadProgressMessage");
            }
        }
        public static string UpdateProcedureCanceled
        {
            get
            {
                return Localizer.GetStringFromResources("UpdateProcedureCanceled");
            }
        }
        public static string UpdateVersionMessage
        {
            get
            {
                return Localizer.GetStringFromResources("UpdateVersionMessage");
            }
        }
        public static string UpdateVersionNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("UpdateVersionNotFound");
            }
        }
    }
}
