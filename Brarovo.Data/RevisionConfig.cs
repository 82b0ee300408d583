using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The last revisions replicated between a source and a target server node.
    /// </summary>
    [DataClass("RevisionConfig")]
    public class RevisionConfig
    {
    }
}
