/*
 * Holds an immutable customer card balance and status, defines an exception carrying a service
 * error code, and adds a status check that treats Active and Authorized cards as active.
 */
namespace Brarovo.Common.Weldelix
{
    public class WeldelixCustomerCardInfo
    {
        readonly WeldelixCustomerCardStatus cardStatus;
        readonly double balance;

        public double Balance { get { return this.balance; } }
        public WeldelixCustomerCardStatus CardStatus { get { return this.cardStatus; } }

        public WeldelixCustomerCardInfo(double balance, WeldelixCustomerCardStatus cardStatus)
        {
            this.balance = balance;
            this.cardStatus = cardStatus;
        }
    }

    public class WeldelixServiceException : System.ApplicationException
    {
        /// <summary>
        /// Set once in the constructor, while the message and inner exception go to the base class.
        /// </summary>
        readonly WeldelixServiceError errorCode;

        public WeldelixServiceError ErrorCode
        {
            get { return this.errorCode; }
        }

        public WeldelixServiceException(WeldelixServiceError errorCode, string message, System.Exception innerException)
            : base(message, innerException)
        {
            this.errorCode = errorCode;
        }
    }

    public static class WeldelixCustomerCardStatusExtensions
    {
        public static bool IsActive(this WeldelixCustomerCardStatus cardStatus)
        {
            // Every other status counts as inactive.
            return cardStatus == WeldelixCustomerCardStatus.Active || cardStatus == WeldelixCustomerCardStatus.Authorized;
        }
    }
}
