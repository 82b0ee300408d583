/*
 * Outcome of a print operation, built only through the Success, Empty and Error factories because
 * the constructor is private. Only Error fills ErrorMessage and ShowError; the other two leave
 * them null and false.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class ServicePrintResult
    {
        public ServicePrintResultType ResultType { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool ShowError { get; private set; }

        private ServicePrintResult(ServicePrintResultType resultType)
        {
            ResultType = resultType;
        }

        public static ServicePrintResult Success()
        {
            return new ServicePrintResult(ServicePrintResultType.Success);
        }

        public static ServicePrintResult Empty()
        {
            return new ServicePrintResult(ServicePrintResultType.Empty);
        }

        /// <summary>
        /// A null message is rejected. showError defaults to false.
        /// </summary>
        public static ServicePrintResult Error(string message, bool showError = false)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            return new ServicePrintResult(ServicePrintResultType.Error) {ErrorMessage = message, ShowError = showError};
        }
    }
}
