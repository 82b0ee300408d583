using System.Windows;

namespace IxteMex.Common.Ui.Resources
{
	public partial class ResourceDictionaryDefaults : ResourceDictionary
	{
	}
}
