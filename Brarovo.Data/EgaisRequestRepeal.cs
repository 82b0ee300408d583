using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An EGAIS request to repeal a document, as the repeal service sends, confirms or rejects it
    /// (its lines are EgaisRequestRepealItem, its state EgaisRequestRepealStatus, so it is an EGAIS
    /// document but not an internal one).
    /// </summary>
    [DataClass("EgaisRequestRepeal")]
    public class EgaisRequestRepeal : EgaisAbstractDocument
    {
    }
}
