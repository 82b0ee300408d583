using System;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Restaurant group as print templates see it.</summary>
    public interface IGroup
    {
        Guid Id { get; }
        string Name { get; }
        ServiceMode ServiceMode { get; }
    }
}
