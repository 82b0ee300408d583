namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Restaurant section as print templates see it.</summary>
    public interface IRestaurantSection
    {
        string Name { get; }
        bool PrintProductItemCommentInCheque { get; }
        bool PrintBarcodeInServiceCheque { get; }
        PrintKitchenBarcodeType PrintKitchenBarcodeType { get; }
        bool DisplayGuests { get; }
        bool PrintSummaryServiceCheque { get; }
    }
}
