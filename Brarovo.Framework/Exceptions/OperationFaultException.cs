namespace Brarovo.Framework.Exceptions
{
    /// <summary>
    /// The remote side was reached and reported a fault; <see cref="Reason"/> is its text.
    /// </summary>
    public class OperationFaultException : BrarovoCommunicationException
    {
        public OperationFaultException(string reason) : base(reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
    }
}
