/*
 * Deletion-method subtype that adds nothing. The caller still supplies the write-off flag instead
 * of it being fixed here.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("NowriteoffDeletionMethod")]
public class NowriteoffDeletionMethod : OrderDeletionMethod
{
    protected NowriteoffDeletionMethod()
    {
    }

    public NowriteoffDeletionMethod(string id, string name, bool shouldWriteoff)
      : base(id, name, shouldWriteoff)
    {
    }
}
