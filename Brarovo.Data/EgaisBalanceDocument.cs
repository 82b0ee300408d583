using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An EGAIS balance request document (its lines are EgaisBalanceDocumentItem), saved as a new
    /// balance request and counted by BRegId by the EGAIS services. Its status is its own
    /// (EgaisBalanceDocumentStatus), so it is an EGAIS document but not an internal one.
    /// </summary>
    [DataClass("EgaisBalanceDocument")]
    public class EgaisBalanceDocument : EgaisAbstractDocument
    {
    }
}
