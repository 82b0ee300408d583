using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One record of the foodcost price dynamics report.
    /// </summary>
    [DataClass("FoodcostPriceDynamicsRecord")]
    public class FoodcostPriceDynamicsRecord
    {
    }
}
