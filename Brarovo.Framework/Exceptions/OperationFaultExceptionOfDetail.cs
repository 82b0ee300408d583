namespace Brarovo.Framework.Exceptions
{
    /// <summary>
    /// A fault that carries a typed detail from the remote side.
    /// </summary>
    public class OperationFaultException<TDetail> : OperationFaultException
    {
        public OperationFaultException(TDetail detail, string reason) : base(reason)
        {
            Detail = detail;
        }

        public TDetail Detail { get; }
    }
}
