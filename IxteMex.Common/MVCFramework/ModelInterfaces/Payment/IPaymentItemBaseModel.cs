namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
	/// <summary>
	/// Base model info about order prepayments, discounts and bonuses.
	/// </summary>
	public interface IPaymentItemBaseModel
	{
		/// <summary>
		/// name of order prepayment, discount or bonus.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Delete possibility of order prepayment, discount or bonus.
		/// </summary>
		bool AllowDelete { get; }

		/// <summary>
		/// Edit possibility of order prepayment, discount or bonus.
		/// </summary>
		bool AllowEdit { get; }

		/// <summary>
		/// Sum of order prepayment, discount or bonus.
		/// </summary>
		decimal Sum { get; }

		/// <summary>
		/// Selected state.
		/// </summary>
		bool IsSelected { get; set; }
	}
}
