namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Составное блюдо
	/// </summary>
	public interface ICompoundItem : IDishItem
	{
		/// <summary>
		/// Составное полностью
		/// </summary>
		bool IsFullCompoundItem { get; }
	}
}
