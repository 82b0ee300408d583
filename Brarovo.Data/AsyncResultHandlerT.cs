namespace Brarovo.Data
{
    /// <summary>
    /// Receives the result of an asynchronous remote call.
    /// </summary>
    public delegate void AsyncResultHandler<in T>(T result);
}
