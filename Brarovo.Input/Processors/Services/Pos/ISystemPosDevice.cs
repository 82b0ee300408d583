namespace Brarovo.Input.Processors.Services.Pos
{
    /// <summary>
    /// A POS reader device the system reports, bound to a reader by its service object name.
    /// </summary>
    public interface ISystemPosDevice
    {
        string ServiceObjectName { get; }

        string Description { get; }
    }
}
