namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Table as print templates see it.</summary>
    public interface ITable
    {
        int Number { get; }
        string Name { get; }
        IRestaurantSection Section { get; }
    }
}
