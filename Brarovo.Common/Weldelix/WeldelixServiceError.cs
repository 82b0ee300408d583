namespace Brarovo.Common.Weldelix
{
    /// <summary>
    /// Error codes returned by the card service. The positive codes run from 1 to 47 in steps of
    /// one; Generic and SvcUnhandled are negative; 200 and above are kept apart from the service's
    /// own codes.
    /// </summary>
    public enum WeldelixServiceError {

        Uninitialized = 1,

        AuthenticationError = 2,

        AuthorizationError = 3,

        GeneralError = 4,

        DatabaseError = 5,

        DatabaseConnectError = 6,

        ItemExists = 7,

        InvalidCard = 8,

        InvalidPin = 9,

        ExpiredCard = 10,

        ActiveCard = 11,

        InactiveCard = 12,

        StoppedCard = 13,

        CanceledCard = 14,

        InsufficientBalance = 15,

        InvalidMerchant = 16,

        MaxAmountError = 17,

        DataNotFound = 18,

        InvalidLocation = 19,

        InvalidTerminal = 20,

        InvalidUser = 21,

        InvalidPassword = 22,

        InvalidGroup = 23,

        InvalidOperation = 24,

        NonReloadableCard = 25,

        InvalidProgram = 26,

        TooMuchData = 27,

        InvalidParam = 28,

        MinAmountError = 29,

        CustomerLoginExists = 30,

        CustomerRegistered = 31,

        CustomerPassportRegistered = 32,

        CardNotRegistered = 33,

        CardRegistered = 34,

        CardRegisteredAnotherLogin = 35,

        CardAssigned = 36,

        OperationDelayed = 37,

        AmountStepError = 38,

        InvalidTraceNumber = 39,

        InvalidShift = 40,

        InvalidDistributor = 41,

        AuthorizedCard = 42,

        NotAuthorizedCard = 43,

        InvalidAuthorization = 44,

        InvalidAuthorizationAmount = 45,

        RedeemLimitError = 46,

        AuthDelayError = 47,

        /// <summary>
        /// A negative value, so a check such as "code &gt; 0" does not treat this as a service
        /// code.
        /// </summary>
        Generic = -1,

        SvcUnhandled = -2,

        /// <summary>
        /// Codes from 200 up sit well above the service range of 1 to 47, so adding further service
        /// codes will not collide with them unless that range grows past 199.
        /// </summary>
        Unknown = 200,

        ConnectionError = 201,

        /// <summary>
        /// A separate value from ConnectionError, so a badly formed address can be reported
        /// differently from an unreachable host.
        /// </summary>
        InvalidUriProtocol = 202,
    }
}
