using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One record of a production list.
    /// </summary>
    [DataClass("ProductionListRecord")]
    public class ProductionListRecord
    {
    }
}
