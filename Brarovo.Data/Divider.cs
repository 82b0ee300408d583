/*
 * Lists divider placement: top, bottom or none.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("Divider")]
    public enum Divider
    {
        TOP, BOTTOM, NONE
    }
}
