namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Measuring unit as print templates see it.</summary>
    public interface IMeasuringUnit
    {
        string Name { get; }
        string FullName { get; }
        MeasuringUnitKind Kind { get; }
    }
}
