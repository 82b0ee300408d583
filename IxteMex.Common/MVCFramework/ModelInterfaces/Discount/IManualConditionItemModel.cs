/*
 * Declares a discount item with a Guid id, a program name and a dynamic-discount flag.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Discount
{
	public interface IManualConditionItemModel : IDiscountItemModelBase
	{
		System.Guid Id { get; }

		string ProgramName { get; }

		bool IsDynamicDiscount { get; }
	}
}
