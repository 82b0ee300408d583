using System;
using System.Runtime.Serialization;

namespace Brarovo.Data
{
    /// <summary>
    /// A remote call to the server failed: the server could not be reached
    /// (<see cref="BrarovoServiceConnectionException"/>) or it answered with an error or a
    /// warning (<see cref="BrarovoServiceInternalException"/>).
    /// </summary>
    [Serializable]
    public class BrarovoServiceException : Exception
    {
        public BrarovoServiceException(string message)
            : base(message)
        {
        }

        public BrarovoServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected BrarovoServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            AdditionalMesssage = info.GetString(nameof(AdditionalMesssage));
            IsWarning = info.GetBoolean(nameof(IsWarning));
        }

        /// <summary>
        /// The server's own text of the failure, the one shown to the user.
        /// </summary>
        public string AdditionalMesssage { get; set; }

        /// <summary>
        /// The server answered with a warning: the call may be repeated once the user agrees.
        /// </summary>
        public bool IsWarning { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(AdditionalMesssage), AdditionalMesssage);
            info.AddValue(nameof(IsWarning), IsWarning);
        }
    }
}
