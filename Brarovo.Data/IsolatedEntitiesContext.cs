using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Front data sent to the server as one self-contained set of entities (front data import V3).
    /// </summary>
    [DataClass("IsolatedEntitiesContext")]
    public class IsolatedEntitiesContext
    {
    }
}
