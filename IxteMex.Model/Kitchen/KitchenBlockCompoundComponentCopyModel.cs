using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
	/// <summary>
	/// A copy of one dish part, with fixed values given by the caller and no tracking.
	/// </summary>
	internal sealed class KitchenBlockCompoundComponentCopyModel : KitchenBlockOrderItemModel, IKitchenBlockCompoundComponentCopyModel
	{
		#region Конструкторы

		internal KitchenBlockCompoundComponentCopyModel( IKitchenOrderItemCompoundModel orderItem, string kitchenName, decimal amount,
			bool isLeft )
			: base( orderItem )
		{
			KitchenName = kitchenName;
			// The caller supplies the amount; it is not read from the order item.
			Amount = amount;
			// IsSingle becomes true when the dish has no second part.
			if ( orderItem.SecondaryComponent == null )
				IsSingle = true;
			IsLeft = isLeft;
			// Copies of parts never animate.
			CookingStartedByWaiterStartAnimation = false;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Название кухни
		/// </summary>
		public string KitchenName { get; }

		/// <summary>
		/// Кол-во
		/// </summary>
		public override decimal Amount { get; }

		/// <summary>
		/// Является ли блюдо единственным в составном блюде
		/// </summary>
		public bool IsSingle { get; }

		/// <summary>
		/// Является ли это блюдо левой частью
		/// </summary>
		public bool IsLeft { get; }

		public override bool CookingStartedByWaiterStartAnimation { get; }
		#endregion
	}
}
