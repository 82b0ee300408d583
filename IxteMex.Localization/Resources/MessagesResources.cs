namespace IxteMex.Localization.Resources
{
    /// <summary>
    /// Sender names shown with the messages that the message service lists.
    /// </summary>
    public class MessagesResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("MessagesResources.resx", "IxteMex.Localization.Resources.MessagesResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string Delivery
        {
            get
            {
                return Localizer.GetStringFromResources("Delivery");
            }
        }
        public static string FrontApi
        {
            get
            {
                return Localizer.GetStringFromResources("FrontApi");
            }
        }
        public static string Pbx
        {
            get
            {
                return Localizer.GetStringFromResources("Pbx");
            }
        }
        public static string WaiterLock
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterLock");
            }
        }
    }
}
