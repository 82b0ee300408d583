/*
 * Lists group service modes: fast food, table service or petroleum.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("GroupServiceMode")]
    public enum GroupServiceMode
    {
        FAST_FOOD,
        TABLE_SERVICE,
        PETROLEUM
    }
}
