using IxteMex.Common.MVCFramework;

namespace IxteMex.Common.Resources
{
    public partial class ChooserResources : BaseResourceDictionary
    {
    }
}
