/*
 * Adds no members to BackRegistrationResult; it reuses the base status and error message under a
 * distinct type with its own DataClass name.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ReplicationResultWithException")]
    public class ReplicationResultWithException : BackRegistrationResult
    {
        protected ReplicationResultWithException()
        {
        }

        public ReplicationResultWithException(SlaveRegistrationStatus status, string errorMsg) : base(status, errorMsg)
        {
        }
    }
}
