namespace IxteMex.Localization.Resources
{
    public class DocumentsCirculationLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("DocumentsCirculationLocalResources.resx", "IxteMex.Localization.Resources.DocumentsCirculationLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CannotCreateDocumentUsingInvalidPaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCreateDocumentUsingInvalidPaymentType");
            }
        }
        public static string CannotDeleteSentToServerDocumentMessageText
        {
            get
            {
                return Localizer.GetStringFromResources("CannotDeleteSentToServerDocumentMessageText");
            }
        }
        public static string CannotTransferProductFromTheSameStore
        {
            get
            {
                return Localizer.GetStringFromResources("CannotTransferProductFromTheSameStore");
            }
        }
        public static string CannotTransferProductToTheSameStore
        {
            get
            {
                return Localizer.GetStringFromResources("CannotTransferProductToTheSameStore");
            }
        }
        public static string ConfirmDocumentDeletionMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmDocumentDeletionMessageFormat");
            }
        }
        public static string ContainerWeightingTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("ContainerWeightingTypeName");
            }
        }
        public static string ContainersCountingTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("ContainersCountingTypeName");
            }
        }
        public static string CounterAgentCardRollupRequired
        {
            get
            {
                return Localizer.GetStringFromResources("CounterAgentCardRollupRequired");
            }
        }
        public static string DeleteDocumentMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteDocumentMessageTitle");
            }
        }
        public static string FromStorePrefix
        {
            get
            {
                return Localizer.GetStringFromResources("FromStorePrefix");
            }
        }
        public static string IfToSaveChangesQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("IfToSaveChangesQuestion");
            }
        }
        public static string IncomingInventoryDocumentTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("IncomingInventoryDocumentTypeName");
            }
        }
        public static string InternalTransferDocumentTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("InternalTransferDocumentTypeName");
            }
        }
        public static string KilogramUnitName
        {
            get
            {
                return Localizer.GetStringFromResources("KilogramUnitName");
            }
        }
        public static string NewDocumentWindowCaption
        {
            get
            {
                return Localizer.GetStringFromResources("NewDocumentWindowCaption");
            }
        }
        public static string NoDocumentPaymentTypes
        {
            get
            {
                return Localizer.GetStringFromResources("NoDocumentPaymentTypes");
            }
        }
        public static string OutgoingInvoiceDocumentTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("OutgoingInvoiceDocumentTypeName");
            }
        }
        public static string ProductCategoryIsIncompatibleWithDocumentTypeMsgFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductCategoryIsIncompatibleWithDocumentTypeMsgFormat");
            }
        }
        public static string ProductWithoutCategoryIsIncompatibleWithDocumentTypeMsgFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductWithoutCategoryIsIncompatibleWithDocumentTypeMsgFormat");
            }
        }
        public static string ProductWithoutCookingPlaceTypeMsgFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductWithoutCookingPlaceTypeMsgFormat");
            }
        }
        public static string ProductionDocumentTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("ProductionDocumentTypeName");
            }
        }
        public static string SavingDocumentProgressText
        {
            get
            {
                return Localizer.GetStringFromResources("SavingDocumentProgressText");
            }
        }
        public static string SelectedProductAndCustomerReferToSameDepartment
        {
            get
            {
                return Localizer.GetStringFromResources("SelectedProductAndCustomerReferToSameDepartment");
            }
        }
        public static string SelectedStoreAndCustomerReferToSameDepartment
        {
            get
            {
                return Localizer.GetStringFromResources("SelectedStoreAndCustomerReferToSameDepartment");
            }
        }
        public static string ServiceProductsAreDisallowedErrorMsgFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ServiceProductsAreDisallowedErrorMsgFormat");
            }
        }
        public static string TargetCustomerSearchTitle
        {
            get
            {
                return Localizer.GetStringFromResources("TargetCustomerSearchTitle");
            }
        }
        public static string TerminalNotLinkedToAnyPointOfDocumentCreation
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalNotLinkedToAnyPointOfDocumentCreation");
            }
        }
        public static string ToCustomerPrefix
        {
            get
            {
                return Localizer.GetStringFromResources("ToCustomerPrefix");
            }
        }
        public static string ToStorePrefix
        {
            get
            {
                return Localizer.GetStringFromResources("ToStorePrefix");
            }
        }
        public static string TransformationDocumentTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("TransformationDocumentTypeName");
            }
        }
        public static string TransformationResultProductWithoutCookingPlaceTypeMsgFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TransformationResultProductWithoutCookingPlaceTypeMsgFormat");
            }
        }
        public static string UnitsCalculatingTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("UnitsCalculatingTypeName");
            }
        }
        public static string WriteoffDocumentTypeName
        {
            get
            {
                return Localizer.GetStringFromResources("WriteoffDocumentTypeName");
            }
        }
    }
}
