namespace Vocab.Brarovo.Data
{
    /// <summary>
    /// The server's class names of the data classes (the ids in their DataClass attributes).
    /// </summary>
    public static class VocabTypes
    {
        public const string AbstractVatInvoice = "AbstractVatInvoice";
        public const string AbstractVatInvoiceItem = "AbstractVatInvoiceItem";
        public const string AddressShowType = "AddressShowType";
        public const string AddressShowTypeSettings = "AddressShowTypeSettings";
        public const string CashSystem = "CashSystem";
        public const string CentralOffice = "CentralOffice";
        public const string CentralStore = "CentralStore";
        public const string ConsolidatedVatInvoiceItem = "ConsolidatedVatInvoiceItem";
        public const string CorporatedEntity = "CorporatedEntity";
        public const string CorporatedEntityType = "CorporatedEntityType";
        public const string CorporatedHierarchy = "CorporatedHierarchy";
        public const string Corporation = "Corporation";
        public const string DetailedVatInvoice = "DetailedVatInvoice";
        public const string DetailedVatInvoiceItem = "DetailedVatInvoiceItem";
        public const string OperationInfo = "OperationInfo";
        public const string PaCompanyDocumentType = "PaCompanyDocumentType";
        public const string VatInvoice = "VatInvoice";
    }
}
