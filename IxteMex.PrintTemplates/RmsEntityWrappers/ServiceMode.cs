namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Service mode of a restaurant group.</summary>
    public enum ServiceMode
    {
        FastFood,
        TableService
    }
}
