using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.Resources
{
    public partial class ChooserResources : BaseResourceDictionary
    {
    }
}
