/*
 * Defines a split outcome: the part sizes and whether they are split among guests.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface ISplitProductResult
	{
		decimal[] Parts { get; }

		bool SplitAmongGuests { get; }
	}
}
