// Stand-in for Brarovo.Licensing.Client.GetConnectionsResponse: the answer to a slot request.
namespace Brarovo.Licensing.Client
{
    public sealed class GetConnectionsResponse
    {
        /// <summary>
        /// The client's own answers (Obtained, Rejected, NotEnabled, Locked) and the licence
        /// server's, as RmsLicenseServiceAdapter passes them on (SUCCESS, UNLICENSED, EXPIRED,
        /// EXCEEDED).
        /// </summary>
        public enum ResponseStatus
        {
            Obtained,
            Rejected,
            NotEnabled,
            Locked,
            SUCCESS,
            UNLICENSED,
            EXPIRED,
            EXCEEDED
        }

        public GetConnectionsResponse(ResponseStatus status, int? rejectedModuleId = null)
        {
            Status = status;
            RejectedModuleId = rejectedModuleId ?? 0;
        }

        public ResponseStatus Status { get; }

        /// <summary>
        /// The module that was refused; 0 when none was.
        /// </summary>
        public int RejectedModuleId { get; }
    }
}
