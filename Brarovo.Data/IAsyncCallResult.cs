namespace Brarovo.Data
{
    /// <summary>
    /// A started asynchronous remote call.
    /// </summary>
    public interface IAsyncCallResult
    {
        /// <summary>
        /// Asks the server to stop the call; failures of that request go to errorHandler.
        /// </summary>
        void CancelAsync(AsyncErrorHandler errorHandler);
    }
}
