namespace IxteMex.Api.Devices
{
    /// <summary>
    /// The data of the operation a device call runs in: a text a plug-in can keep with the operation
    /// and read back later in it.
    /// </summary>
    public interface IOperationDataContext
    {
        string GetCustomData();

        void SetCustomData(string value);
    }
}
