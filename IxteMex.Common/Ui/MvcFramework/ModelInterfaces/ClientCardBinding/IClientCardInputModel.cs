/*
 * Card input state: the card track that is required and a settable error message.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding
{
	public interface IClientCardInputModel 
	{
		string RequiredCardTrack { get; }
		string ErrorMessage { get; set; }
	}
}
