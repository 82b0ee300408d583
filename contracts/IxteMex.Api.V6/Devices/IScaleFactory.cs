namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in that makes scales of one kind (registered through IOperationService.RegisterScaleFactory).
    /// </summary>
    public interface IScaleFactory : IDeviceFactory
    {
    }
}
