/*
 * Defines a report category entry that supplies only its display text.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IReportsItemCategoryModel
	{
		string Text { get; }
	}
}
