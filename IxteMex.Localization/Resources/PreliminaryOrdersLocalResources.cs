namespace IxteMex.Localization.Resources
{
    public class PreliminaryOrdersLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("PreliminaryOrdersLocalResources.resx", "IxteMex.Localization.Resources.PreliminaryOrdersLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string ConfirmPreliminaryOrderConvertationMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmPreliminaryOrderConvertationMessage");
            }
        }
        public static string ConfirmPreliminaryOrderDeletionMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmPreliminaryOrderDeletionMessage");
            }
        }
        public static string ConvertPreliminaryOrderMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ConvertPreliminaryOrderMessageTitle");
            }
        }
        public static string ConvertationWithoutSomeItemsQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("ConvertationWithoutSomeItemsQuestion");
            }
        }
        public static string CorrespondWordPluralForms
        {
            get
            {
                return Localizer.GetStringFromResources("CorrespondWordPluralForms");
            }
        }
        public static string DeletePreliminaryOrderMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DeletePreliminaryOrderMessageTitle");
            }
        }
        public static string InvalidItemsErrorMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidItemsErrorMessageTemplate");
            }
        }
        public static string ItemNameWithNumberTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ItemNameWithNumberTemplate");
            }
        }
        public static string ItemWordPluralForms
        {
            get
            {
                return Localizer.GetStringFromResources("ItemWordPluralForms");
            }
        }
        public static string ItemsWithModifiersWithInvalidAmountErrorMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsWithModifiersWithInvalidAmountErrorMessageTemplate");
            }
        }
        public static string ItemsWithNotExistingModifiersErrorMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsWithNotExistingModifiersErrorMessageTemplate");
            }
        }
    }
}
