namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Requisites of an organization printed on documents.</summary>
    public interface IOrganizationDetailsInfo {
        string Name { get; }
        string Code { get; }
        string AccountingReasonCode { get; }
        string RecipientCode { get; }
        string Address { get; }
        string AddressPostCode { get; }
        string AddressCountry { get; }
        string AddressRegion { get; }
        string AddressCity { get; }
        string AddressStreet { get; }
        string AddressHouse { get; }
    }
}
