/*
 * Declares a private three-value enum nested in the payment screen controller, usable only inside
 * that class.
 */
namespace IxteMex.Controllers
{
	#region namespaces

	using System;

	using IxteMex.Controllers.Core;
	using IxteMex.Controllers.Interfaces;
	#endregion

	/// <summary>
	/// Контроллер экрана расчёта.
	/// </summary>
	internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController, IDisposable
	{
		private enum SyncOrderCloseType
		{
			/// <summary>
			/// Sync is zero, so it is the enum's default value.
			/// </summary>
			Sync = 0,
			AsyncAfterProcessing = 1,
			Async = 2,
		}
	}
}
