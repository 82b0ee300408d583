using System.Windows;

namespace IxteMex.Common.Ui.Resources
{
	public partial class PaymentTypesSelectorDictionary : ResourceDictionary
	{
	}
}
