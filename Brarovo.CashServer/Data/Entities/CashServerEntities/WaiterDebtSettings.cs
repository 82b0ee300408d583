/*
 * Read-only server-side copy of the waiter and courier debt settings. The constructor resolves the
 * three pay-in and pay-out types to server entities through the deserialization context. It copies
 * the flags and the two courier debt-sum thresholds as they are, and after that the getters only
 * return stored values. The private constructor leaves the pay types null, the flags false and the
 * thresholds 0.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	public sealed class WaiterDebtSettings : IWaiterDebtSettings
	{
		private readonly IPayInOutType payInType;
		private readonly IPayInOutType payOutType;
		private readonly IPayInOutType payOutForCourierChange;
		private readonly bool needPrintServiceChequeOnPayOut;
		/// <summary>
		/// Some fields carry DontSerializeIfDefaultValue and others, such as
		/// needPrintServiceChequeOnPayOut and isGreaterThanDebtSumAllowed, do not. Keep each
		/// field's marking when adding or moving a field.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly bool isExactSumAllowed;
		private readonly bool isGreaterThanDebtSumAllowed;
		[DontSerializeIfDefaultValue]
		private readonly bool isWaiterDebtAllowed;
		[DontSerializeIfDefaultValue]
		private readonly bool isCourierDebtAllowed;
		[DontSerializeIfDefaultValue]
		private readonly bool needCheckSumDebtForCourier;
		[DontSerializeIfDefaultValue]
		private readonly decimal blockingThresholdOfDebtSumForCourier;
		[DontSerializeIfDefaultValue]
		private readonly decimal warningThresholdOfDebtSumForCourier;

		private WaiterDebtSettings()
		{
			
		}

		public WaiterDebtSettings(Brarovo.Data.WaiterDebtSettings waiterDebtSettings, IDeserializationContext cache)
		{
			// Each pay type goes through the same context lookup. A null waiterDebtSettings fails
			// with NullReferenceException at the first property read.
			payInType = cache.GetServerEntityForIfNotNull<PayInOutType, Brarovo.Data.PayInOutType>(waiterDebtSettings.PayInType);
			payOutType = cache.GetServerEntityForIfNotNull<PayInOutType, Brarovo.Data.PayInOutType>(waiterDebtSettings.PayOutType);
			payOutForCourierChange = cache.GetServerEntityForIfNotNull<PayInOutType, Brarovo.Data.PayInOutType>(waiterDebtSettings.PayOutForCourierChangeType);
			needPrintServiceChequeOnPayOut = waiterDebtSettings.NeedPrintServiceChequeOnPayOut;
			isExactSumAllowed = waiterDebtSettings.IsExactSumAllowed;
			isGreaterThanDebtSumAllowed = waiterDebtSettings.IsGreaterThanDebtSumAllowed;
			isWaiterDebtAllowed = waiterDebtSettings.IsWaiterDebtAllowed;
			isCourierDebtAllowed = waiterDebtSettings.IsCourierDebtAllowed;
			// The source property is CheckSumDebtForCourier, without the Need prefix used here.
			needCheckSumDebtForCourier = waiterDebtSettings.CheckSumDebtForCourier;
			// The warning and blocking thresholds are copied independently, and nothing here
			// compares them.
			blockingThresholdOfDebtSumForCourier = waiterDebtSettings.BlockingThresholdOfDebtSumForCourier;
			warningThresholdOfDebtSumForCourier = waiterDebtSettings.WarningThresholdOfDebtSumForCourier;
		}

		public IPayInOutType PayOutType { get { return payOutType; } }

		public IPayInOutType PayInType { get { return payInType; } }

		public IPayInOutType PayOutForCourierChange { get { return payOutForCourierChange; } }

		public bool NeedPrintServiceChequeOnPayOut { get { return needPrintServiceChequeOnPayOut; } }

		public bool IsExactSumAllowed { get { return isExactSumAllowed; } }

		public bool IsGreaterThanDebtSumAllowed { get { return isGreaterThanDebtSumAllowed; } }

		public bool IsWaiterDebtAllowed { get { return isWaiterDebtAllowed; } }

		public bool IsCourierDebtAllowed { get { return isCourierDebtAllowed; } }

		public bool NeedCheckSumDebtForCourier { get { return needCheckSumDebtForCourier; } }

		public decimal BlockingThresholdOfDebtSumForCourier { get { return blockingThresholdOfDebtSumForCourier; } }

		public decimal WarningThresholdOfDebtSumForCourier { get { return warningThresholdOfDebtSumForCourier; } }
	}
}
