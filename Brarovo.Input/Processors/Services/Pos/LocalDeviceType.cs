namespace Brarovo.Input.Processors.Services.Pos
{
    /// <summary>
    /// The kinds of local reader devices the system can be asked to list.
    /// </summary>
    public enum LocalDeviceType
    {
        Keyboard,
        NativePos
    }
}
