using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
	/// <summary>
	/// Row for an unpaid delivery in the shift-close list; status handling comes from the delivery
	/// close-info base.
	/// </summary>
	internal sealed class OrderUnpaidDeliveryCloseInfoModel : OrderDeliveryCloseInfoModel, IOrderUnpaidDeliveryCloseInfoModel
	{
		#region Constructors

		public OrderUnpaidDeliveryCloseInfoModel( IDeliveryInfoModel delivery, OrderDeliveryCloseInfoStatus status ) :
			base( delivery, status )
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Only the Unpaid status lets the shift close; every other status blocks it.
		/// </summary>
		public bool CanCloseCafeSession { get { return Status == OrderDeliveryCloseInfoStatus.Unpaid; } }

		#endregion
	}
}
