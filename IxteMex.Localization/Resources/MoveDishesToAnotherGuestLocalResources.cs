namespace IxteMex.Localization.Resources
{
    public class MoveDishesToAnotherGuestLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("MoveDishesToAnotherGuestLocalResources.resx", "IxteMex.Localization.Resources.MoveDishesToAnotherGuestLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AmountToMoveDialogTitle
        {
            get
            {
                return Localizer.GetStringFromResources("AmountToMoveDialogTitle");
            }
        }
        public static string RemoveGuestConfirmDialogMessage
        {
            get
            {
                return Localizer.GetStringFromResources("RemoveGuestConfirmDialogMessage");
            }
        }
        public static string RemoveGuestConfirmDialogTitle
        {
            get
            {
                return Localizer.GetStringFromResources("RemoveGuestConfirmDialogTitle");
            }
        }
        public static string SelectGuestToSplit
        {
            get
            {
                return Localizer.GetStringFromResources("SelectGuestToSplit");
            }
        }
        public static string SelectGuestsToBillPopupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("SelectGuestsToBillPopupTitle");
            }
        }
        public static string SelectGuestsToNewOrderPopupTitle
        {
            get
            {
                return Localizer.GetStringFromResources("SelectGuestsToNewOrderPopupTitle");
            }
        }
    }
}
