/*
 * Settings for a keyboard dialog: the title, the edited text, a length limit, input options, card
 * slider and barcode switches, and button captions.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard
{
	public interface IKeyboardModel
	{
		string Title { get; }
		string Text { get; set; }
		bool AcceptsReturn { get; }
		int MaxLength { get; }
		bool Capitalize { get; }
		bool IsPassword { get; }
		bool EnableCardSlider { get; }
		bool EnableBarcode { get; }
		string OkButtonText { get; }
		string CancelButtonText { get; }
	}
}
