using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An EGAIS balance request document (its lines are EgaisBalanceDocumentItem), saved as a new
    /// balance request and counted by BRegId by the EGAIS services.
    /// </summary>
    [DataClass("EgaisBalanceDocument")]
    public class EgaisBalanceDocument
    {
    }
}
