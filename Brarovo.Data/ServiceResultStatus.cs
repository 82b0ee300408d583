using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Outcome of a remote call as the server reports it in the "resultStatus" element of its
    /// answer.
    /// </summary>
    [DataClass("ServiceResultStatus")]
    public enum ServiceResultStatus
    {
        SUCCESS,
        WARNING,
        ERROR,
    }
}
