namespace IxteMex.Localization.Resources
{
    public class LoginPageLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("LoginPageLocalResources.resx", "IxteMex.Localization.Resources.LoginPageLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AuthenticationOk
        {
            get
            {
                return Localizer.GetStringFromResources("AuthenticationOk");
            }
        }
        public static string CardOwnerIsNotEmployee
        {
            get
            {
                return Localizer.GetStringFromResources("CardOwnerIsNotEmployee");
            }
        }
        public static string CardRecognized
        {
            get
            {
                return Localizer.GetStringFromResources("CardRecognized");
            }
        }
        public static string CardSlidingStarted
        {
            get
            {
                return Localizer.GetStringFromResources("CardSlidingStarted");
            }
        }
        public static string ErrorInCardRecognition
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorInCardRecognition");
            }
        }
        public static string KeyOwnerIsNotEmployee
        {
            get
            {
                return Localizer.GetStringFromResources("KeyOwnerIsNotEmployee");
            }
        }
        public static string PasswordExpired
        {
            get
            {
                return Localizer.GetStringFromResources("PasswordExpired");
            }
        }
        public static string PinExpired
        {
            get
            {
                return Localizer.GetStringFromResources("PinExpired");
            }
        }
        public static string SlideCardToRecognize
        {
            get
            {
                return Localizer.GetStringFromResources("SlideCardToRecognize");
            }
        }
        public static string UserIsNotEmployee
        {
            get
            {
                return Localizer.GetStringFromResources("UserIsNotEmployee");
            }
        }
    }
}
