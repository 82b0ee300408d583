/*
 * Holds an operation's outcome: the return value, a status, error text and a stack trace, plus an
 * entities update, license info and watchdog check results. Fields other than success and
 * requestUri are readonly and set only by the seven-argument constructor. The parameterless
 * constructor leaves every field at its default: null, false, default(T) or the status enum's zero
 * value.
 */
namespace Brarovo.Data {
    using System.Collections.ObjectModel;

    using Brarovo.Framework.Data;

    /// <summary>
    /// Хранит результат выполнения операции
    /// </summary>
    /// <typeparam name="T">тип результата</typeparam>
    public sealed class ServiceResult<T> {
        readonly T returnValue;
        /// <summary>
        /// Удачно ли завершилась операция. Результат в ReturnValue
        /// </summary>
        bool success;
        readonly ServiceResultStatus resultStatus;
        readonly string errorString;
        readonly string stackTrace;
        readonly EntitiesUpdate entitiesUpdate;
        readonly LicenseInfoResult licenseInfo;
        readonly Collection<CheckResult> watchDogCheckResults;
        string requestUri;

        public ServiceResult() {
        }

        /// <summary>
        /// Arguments are positional, and errorString comes before resultStatus, unlike the field
        /// order.
        /// </summary>
        public ServiceResult(
            T returnValue,
            string errorString,
            ServiceResultStatus resultStatus,
            string stackTrace,
            EntitiesUpdate entitiesUpdate,
            LicenseInfoResult licenseInfo,
            Collection<CheckResult> watchDogCheckResults) {
            this.returnValue = returnValue;
            this.errorString = errorString;
            this.resultStatus = resultStatus;
            this.stackTrace = stackTrace;
            this.entitiesUpdate = entitiesUpdate;
            this.licenseInfo = licenseInfo;
            this.watchDogCheckResults = watchDogCheckResults;
        }

        public T ReturnValue {
            get { return returnValue; }
        }

        public bool Success {
            get { return success; }
        }

        public ServiceResultStatus ResultStatus {
            get { return resultStatus; }
        }

        public string ErrorString {
            get { return errorString; }
        }

        public string StackTrace {
            get { return stackTrace; }
        }

        /// <summary>
        /// The only member with a public setter; both constructors leave it null.
        /// </summary>
        public string RequestUri {
            get { return requestUri; }
            set { requestUri = value; }
        }
    }
}
