using System;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3 {
	internal class PaymentConstraintsManager : IPaymentConstraintsManager {
		/// <summary>
		/// Built once in the constructor and shared by all three SetConstraint overloads, so each
		/// overload depends on its argument list.
		/// </summary>
		private readonly RemoteMethodCaller setConstraintCaller;

		internal PaymentConstraintsManager() {
			// The AddArg order below must match the order of every object array built in the
			// overloads: paymentType, discountType, then isUnbound.
			setConstraintCaller = new RemoteMethodCaller("PaymentConstraintsManager", "setConstraint");
			setConstraintCaller.AddArg("paymentType", typeof (PaymentType));
			setConstraintCaller.AddArg("discountType", typeof (DiscountType));
			setConstraintCaller.AddArg("isUnbound", typeof (bool));
		}

		/// <summary>
		/// Hands back a call object built from the arguments instead of a result.
		/// </summary>
		public IServiceMethodCall<PaymentTypeDiscountConstraint> SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound) {
			return setConstraintCaller.CreateCall<PaymentTypeDiscountConstraint>(new object[] {paymentType, discountType, isUnbound});
		}

		/// <summary>
		/// Results and errors arrive through the handlers, and null goes in as the last CallAsync
		/// argument.
		/// </summary>
		public void SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound, AsyncErrorHandler errorHandler, Action<PaymentTypeDiscountConstraint> resultHandler) {
			setConstraintCaller.CallAsync<PaymentTypeDiscountConstraint>(new object[] {paymentType, discountType, isUnbound}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Passes asyncState and requestTimeout straight to Call, and the timeout stays null when
		/// omitted.
		/// </summary>
		public Task<PaymentTypeDiscountConstraint> SetConstraint(PaymentType paymentType, DiscountType discountType, bool isUnbound, object asyncState, TimeSpan? requestTimeout = null) {
			return setConstraintCaller.Call<PaymentTypeDiscountConstraint>(new object[] {paymentType, discountType, isUnbound}, asyncState, requestTimeout);
		}
	}
}
