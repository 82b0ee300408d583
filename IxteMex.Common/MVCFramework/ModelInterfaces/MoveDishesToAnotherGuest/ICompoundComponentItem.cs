namespace IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Составной компонент
	/// </summary>
	public interface ICompoundComponentItem : IDishListItem
	{
		/// <summary>
		/// Основной компонент
		/// </summary>
		bool IsPrimaryComponent { get; }
	}
}
