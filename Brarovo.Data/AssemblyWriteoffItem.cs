using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks document items written off by the assembly chart of their product.
    /// </summary>
    [DataClass("AssemblyWriteoffItem")]
    public interface AssemblyWriteoffItem
    {
    }
}
