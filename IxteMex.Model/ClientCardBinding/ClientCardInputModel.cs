/*
 * Carries the card track that input is expected to match, fixed at construction, and an error
 * message that can be changed later. ErrorMessage is a writable dependency property, so bindings
 * see each new value, while RequiredCardTrack is a plain property.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;

namespace IxteMex.Model.ClientCardBinding
{
	internal sealed class ClientCardInputModel : ModelBase<ClientCardInputModel>, IClientCardInputModel
	{
		public static readonly DependencyProperty ErrorMessageProperty =
			Register(o => o.ErrorMessage);

		public ClientCardInputModel(string requiredCardTrack)
		{
			// No null check is made here, so a null required track is stored as given.
			RequiredCardTrack = requiredCardTrack;
		}

		public string RequiredCardTrack { get; private set; }

		public string ErrorMessage
		{
			get => (string)GetValue(ErrorMessageProperty);
		    set => SetValue(ErrorMessageProperty, value);
		}
	}
}
