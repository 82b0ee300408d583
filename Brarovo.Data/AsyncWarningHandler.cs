namespace Brarovo.Data
{
    /// <summary>
    /// Receives a warning the server answered with; returns true to repeat the call.
    /// </summary>
    public delegate bool AsyncWarningHandler(BrarovoServiceException exception);
}
