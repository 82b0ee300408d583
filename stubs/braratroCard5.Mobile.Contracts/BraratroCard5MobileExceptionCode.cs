// Stand-in for braratroCard5.Mobile.Contracts.BraratroCard5MobileExceptionCode (mobile card channel contract, not served by any registry): why a mobile request failed.
namespace braratroCard5.Mobile.Contracts
{
    public enum BraratroCard5MobileExceptionCode
    {
        Unknown,
        ShortCodeIsRequired,
        InvalidShortCodeFormat,
        CannotFindOrderById,
        CannotFindOrderByCode,
        AmbiguousOrderByCode,
        ExceptionWhileCallingToPos,
        CannotGetLockForOrder,
        CannotDeterminePaymentType,
        PaymentTypeUnavailable,
        InvalidOrderStatusForUpdate,
        PaymentAlreadyExist,
        InvalidOrderStatusForCheckin
    }
}
