/*
 * Translates a cash server remote payment state into the API's payment-action failure reason by
 * looking it up in a fixed table built once, when the class is first used. The single extension
 * method reads that table directly, so the class holds no other state and needs no particular call
 * order.
 */
using IxteMex.Api.Exceptions;
using System.Collections.Generic;
using RemotePaymentState = Brarovo.CashServer.Services.RemotePaymentState;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V10.Extensions {
	// ReSharper disable once InconsistentNaming
	internal static class RemotePaymentStateExtensions {
		/// <summary>
		/// For states 1 to 19 the reason is the state minus one, so state 5 gives 4. State 20 gives
		/// 57. States 21 to 58 give the state minus two, so state 21 gives 19 and state 58 gives
		/// 56. This uses every reason from 0 to 57 exactly once. The entry for state 53 sits at the
		/// end, but lookups ignore insertion order. A repeated key makes the initializer throw, and
		/// then the whole class fails on first use, so each new state needs its own key.
		/// </summary>
		private static readonly Dictionary<RemotePaymentState, PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason = new Dictionary<RemotePaymentState, PaymentActionFailedExceptionReason> {
			{ (RemotePaymentState)1, 0 },
			{ (RemotePaymentState)2, (PaymentActionFailedExceptionReason)1 },
			{ (RemotePaymentState)3, (PaymentActionFailedExceptionReason)2 },
			{ (RemotePaymentState)4, (PaymentActionFailedExceptionReason)3 },
			{ (RemotePaymentState)5, (PaymentActionFailedExceptionReason)4 },
			{ (RemotePaymentState)6, (PaymentActionFailedExceptionReason)5 },
			{ (RemotePaymentState)7, (PaymentActionFailedExceptionReason)6 },
			{ (RemotePaymentState)8, (PaymentActionFailedExceptionReason)7 },
			{ (RemotePaymentState)9, (PaymentActionFailedExceptionReason)8 },
			{ (RemotePaymentState)10, (PaymentActionFailedExceptionReason)9 },
			{ (RemotePaymentState)11, (PaymentActionFailedExceptionReason)10 },
			{ (RemotePaymentState)12, (PaymentActionFailedExceptionReason)11 },
			{ (RemotePaymentState)13, (PaymentActionFailedExceptionReason)12 },
			{ (RemotePaymentState)14, (PaymentActionFailedExceptionReason)13 },
			{ (RemotePaymentState)15, (PaymentActionFailedExceptionReason)14 },
			{ (RemotePaymentState)16, (PaymentActionFailedExceptionReason)15 },
			{ (RemotePaymentState)17, (PaymentActionFailedExceptionReason)16 },
			{ (RemotePaymentState)18, (PaymentActionFailedExceptionReason)17 },
			{ (RemotePaymentState)19, (PaymentActionFailedExceptionReason)18 },
			{ (RemotePaymentState)20, (PaymentActionFailedExceptionReason)57 },
			{ (RemotePaymentState)21, (PaymentActionFailedExceptionReason)19 },
			{ (RemotePaymentState)22, (PaymentActionFailedExceptionReason)20 },
			{ (RemotePaymentState)23, (PaymentActionFailedExceptionReason)21 },
			{ (RemotePaymentState)24, (PaymentActionFailedExceptionReason)22 },
			{ (RemotePaymentState)25, (PaymentActionFailedExceptionReason)23 },
			{ (RemotePaymentState)26, (PaymentActionFailedExceptionReason)24 },
			{ (RemotePaymentState)27, (PaymentActionFailedExceptionReason)25 },
			{ (RemotePaymentState)28, (PaymentActionFailedExceptionReason)26 },
			{ (RemotePaymentState)29, (PaymentActionFailedExceptionReason)27 },
			{ (RemotePaymentState)30, (PaymentActionFailedExceptionReason)28 },
			{ (RemotePaymentState)31, (PaymentActionFailedExceptionReason)29 },
			{ (RemotePaymentState)32, (PaymentActionFailedExceptionReason)30 },
			{ (RemotePaymentState)33, (PaymentActionFailedExceptionReason)31 },
			{ (RemotePaymentState)34, (PaymentActionFailedExceptionReason)32 },
			{ (RemotePaymentState)35, (PaymentActionFailedExceptionReason)33 },
			{ (RemotePaymentState)36, (PaymentActionFailedExceptionReason)34 },
			{ (RemotePaymentState)37, (PaymentActionFailedExceptionReason)35 },
			{ (RemotePaymentState)38, (PaymentActionFailedExceptionReason)36 },
			{ (RemotePaymentState)39, (PaymentActionFailedExceptionReason)37 },
			{ (RemotePaymentState)40, (PaymentActionFailedExceptionReason)38 },
			{ (RemotePaymentState)41, (PaymentActionFailedExceptionReason)39 },
			{ (RemotePaymentState)42, (PaymentActionFailedExceptionReason)40 },
			{ (RemotePaymentState)43, (PaymentActionFailedExceptionReason)41 },
			{ (RemotePaymentState)44, (PaymentActionFailedExceptionReason)42 },
			{ (RemotePaymentState)45, (PaymentActionFailedExceptionReason)43 },
			{ (RemotePaymentState)46, (PaymentActionFailedExceptionReason)44 },
			{ (RemotePaymentState)47, (PaymentActionFailedExceptionReason)45 },
			{ (RemotePaymentState)48, (PaymentActionFailedExceptionReason)46 },
			{ (RemotePaymentState)49, (PaymentActionFailedExceptionReason)47 },
			{ (RemotePaymentState)50, (PaymentActionFailedExceptionReason)48 },
			{ (RemotePaymentState)51, (PaymentActionFailedExceptionReason)49 },
			{ (RemotePaymentState)52, (PaymentActionFailedExceptionReason)50 },
			{ (RemotePaymentState)54, (PaymentActionFailedExceptionReason)52 },
			{ (RemotePaymentState)55, (PaymentActionFailedExceptionReason)53 },
			{ (RemotePaymentState)56, (PaymentActionFailedExceptionReason)54 },
			{ (RemotePaymentState)57, (PaymentActionFailedExceptionReason)55 },
			{ (RemotePaymentState)58, (PaymentActionFailedExceptionReason)56 },
			{ (RemotePaymentState)53, (PaymentActionFailedExceptionReason)51 },
		};

		/// <summary>
		/// A state with no entry, such as 0 or any value above 58, makes the indexer throw
		/// KeyNotFoundException; there is no fallback reason. The parameter names the same enum as
		/// the RemotePaymentState alias, so callers can use either name.
		/// </summary>
		public static PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this Brarovo.CashServer.Services.RemotePaymentState state) {
			return RemotePaymentStateToPaymentActionFailedExceptionReason[state];
		}
	}
}
