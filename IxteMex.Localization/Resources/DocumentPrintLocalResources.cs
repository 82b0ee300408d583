namespace IxteMex.Localization.Resources
{
    public class DocumentPrintLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("DocumentPrintLocalResources.resx", "IxteMex.Localization.Resources.DocumentPrintLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AmountSumPrefix
        {
            get
            {
                return Localizer.GetStringFromResources("AmountSumPrefix");
            }
        }
        public static string AmountWord
        {
            get
            {
                return Localizer.GetStringFromResources("AmountWord");
            }
        }
        public static string AuthorizedBy
        {
            get
            {
                return Localizer.GetStringFromResources("AuthorizedBy");
            }
        }
        public static string ContainerDetailsItemAmountColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("ContainerDetailsItemAmountColumnHeader");
            }
        }
        public static string ContainerNameColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("ContainerNameColumnHeader");
            }
        }
        public static string CountingContainer
        {
            get
            {
                return Localizer.GetStringFromResources("CountingContainer");
            }
        }
        public static string CountingContainerAmountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CountingContainerAmountFormat");
            }
        }
        public static string DeliveryProcessingComments
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryProcessingComments");
            }
        }
        public static string DocumentHeaderDocumentPattern
        {
            get
            {
                return Localizer.GetStringFromResources("DocumentHeaderDocumentPattern");
            }
        }
        public static string InventoryStore
        {
            get
            {
                return Localizer.GetStringFromResources("InventoryStore");
            }
        }
        public static string ItemsTotal
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsTotal");
            }
        }
        public static string ItemsWithContainerDetails
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsWithContainerDetails");
            }
        }
        public static string ItemsWithoutContainerDetails
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsWithoutContainerDetails");
            }
        }
        public static string ProductNameColumnHeader
        {
            get
            {
                return Localizer.GetStringFromResources("ProductNameColumnHeader");
            }
        }
        public static string SourceStore
        {
            get
            {
                return Localizer.GetStringFromResources("SourceStore");
            }
        }
        public static string TargetCustomer
        {
            get
            {
                return Localizer.GetStringFromResources("TargetCustomer");
            }
        }
        public static string TargetStore
        {
            get
            {
                return Localizer.GetStringFromResources("TargetStore");
            }
        }
        public static string UnitsContainer
        {
            get
            {
                return Localizer.GetStringFromResources("UnitsContainer");
            }
        }
        public static string WeightingContainerAmountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WeightingContainerAmountFormat");
            }
        }
        public static string WieghtingContainer
        {
            get
            {
                return Localizer.GetStringFromResources("WieghtingContainer");
            }
        }
    }
}
