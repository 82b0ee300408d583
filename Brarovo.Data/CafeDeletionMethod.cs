/*
 * A concrete deletion method that adds nothing of its own and passes id, name and write-off flag
 * to OrderDeletionMethod.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("CafeDeletionMethod")]
public class CafeDeletionMethod : OrderDeletionMethod
{
    protected CafeDeletionMethod()
    {
    }

    public CafeDeletionMethod(string id, string name, bool shouldWriteoff)
      : base(id, name, shouldWriteoff)
    {
    }
}
