/*
 * Failure reasons the BraratroCard51 mobile service reports: short-code checks, order lookup, POS
 * calls, order locking, payment type, and order status checks.
 */
namespace Brarovo.CashServer.Services.BraratroCard51Mobile
{
    public enum BraratroCard51MobileExceptionCode
    {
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
