/*
 * Abstract base of the order-group source types, holding no state of its own.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("AbstractOrderGroupSourceInfo")]
public abstract class AbstractOrderGroupSourceInfo
{
    protected AbstractOrderGroupSourceInfo()
    {
    }
}
