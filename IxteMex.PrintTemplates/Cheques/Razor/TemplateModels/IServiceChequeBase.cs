using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Service cheque base as print templates see it.</summary>
    public interface IServiceChequeBase : IChequeBase {
        int PrinterCounter { get; }
        IRestaurantSection CookingPlace { get; }
        IOrder Order { get; }
        string Barcode { get; }
    }
}
