/*
 * Holds the reply from a REST call: the status, a wrapped value, error details and system info
 * that includes license data. Success is true only when Status is SUCCESS.
 */
namespace Brarovo.Data
{
    public sealed class ServerResult<T>
    {
        private readonly ResultValue<T> resultValue;
        /// <summary>
        /// Fallback so that Value never dereferences null when resultValue is unset.
        /// </summary>
        private readonly ResultValue<T> emptyResultValue = new ResultValue<T>();

        public ServerResult()
        {
        }

        public T Value
        {
            get
            {
                // With no ResultValue present, this yields default(T), for example null for a
                // string or 0 for an int.
                return (this.resultValue ?? this.emptyResultValue).R;
            }
        }

        public bool Success
        {
            get
            {
                return this.Status == ServiceResultStatus.SUCCESS;
            }
        }

        public ServiceResultStatus Status { get; init; }
        public RestApiCallErrorsContainer ErrorsContainer { get; init; }
        public RestApiCallSystemInfoContainer SystemInfoContainer { get; init; }
        /// <summary>
        /// Unlike the init-only members, this can be assigned after the object is built.
        /// </summary>
        public string RequestUri { get; set; }
    }

    public sealed class ResultValue<T>
    {
        public ResultValue()
        {
        }

        public T R { get; init; }
    }

    public sealed class RestApiCallErrorsContainer
    {
        public RestApiCallErrorsContainer() { }

        public RestApiError RootError { get; init; }
    }

    public sealed class RestApiError
    {
        public RestApiError() { }

        public string LocalizedErrorHeader { get; init; }
        public string SystemErrorMessage { get; init; }
        public string ErrorStackTrace { get; init; }
    }

    public sealed class RestApiCallSystemInfoContainer
    {
        public RestApiCallSystemInfoContainer() { }

        public LicenseInfoResult LicenseInfo { get; init; }
    }
}
