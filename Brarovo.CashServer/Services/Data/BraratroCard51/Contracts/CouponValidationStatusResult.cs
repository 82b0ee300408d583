/*
 * Outcome of validating one coupon: whether it is valid, plus an optional fault reason.
 */
using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public sealed class CouponValidationStatusResult
	{
		public bool IsValid { get; }
		public CouponValidationFaultResult? FaultResult { get; }
		public string CouponNumber { get; }

		public CouponValidationStatusResult(string couponNumber, bool isValid, CouponValidationFaultResult? couponValidationFaultResult = null)
		{
			// Only the number is required; isValid and the fault are not checked against each
			// other.
			if(couponNumber == null)
				throw new ArgumentNullException(nameof(couponNumber));

			CouponNumber = couponNumber;
			IsValid = isValid;
			FaultResult = couponValidationFaultResult;
		}
	}
}
