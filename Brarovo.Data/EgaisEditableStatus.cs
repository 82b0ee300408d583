using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks the EGAIS document statuses under which a document may still be edited.
    /// </summary>
    [DataClass("EgaisEditableStatus")]
    public interface EgaisEditableStatus
    {
    }
}
