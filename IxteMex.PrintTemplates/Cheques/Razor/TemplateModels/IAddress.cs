namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delivery address.</summary>
    public interface IAddress {
        string Line1 { get; }
        string Line2 { get; }
        string Region { get; }
        string City { get; }
        string Street { get; }
        string House { get; }
        string Building { get; }
        string Entrance { get; }
        string Floor { get; }
        string Flat { get; }
        string Doorphone { get; }
        string Index { get; }
        string AdditionalInfo { get; }
        bool UaeAddressingSystem { get; }
    }
}
