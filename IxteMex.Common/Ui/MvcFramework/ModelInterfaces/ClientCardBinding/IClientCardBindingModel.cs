/*
 * Read-only card binding data: a card track and an optional payments limit.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding
{
	public interface IClientCardBindingModel
	{
		string CardTrack { get; }
		decimal? PaymentsLimit { get; }
	}
}
