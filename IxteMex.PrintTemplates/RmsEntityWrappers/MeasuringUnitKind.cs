namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Kind of measuring unit.</summary>
    public enum MeasuringUnitKind
    {
        Kilogram,
        Litre,
        Portion,
        Piece,
        Custom
    }
}
