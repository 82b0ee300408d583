namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>When barcodes are printed on kitchen cheques.</summary>
    public enum PrintKitchenBarcodeType
    {
        Never,
        PerDish,
        PerCheque
    }
}
