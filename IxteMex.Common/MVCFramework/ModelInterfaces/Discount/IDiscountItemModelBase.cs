namespace IxteMex.Common.MVCFramework.ModelInterfaces.Discount
{
	// Interface for all items that present discounts
	public interface IDiscountItemModelBase
	{
		string Name { get; }

		// For manual discounts it's always true
		// For card trackings it depends on if they are disabled server side or not
		bool IsActive { get; }
	}
}
