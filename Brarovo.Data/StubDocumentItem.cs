using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Types;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в стиле Delphi-Data документа
    /// </summary>
    [DataClassAttribute("StubDocumentItem")]
    public abstract class StubDocumentItem
    {
        /// <summary>
        /// The class has no state. The protected constructor only keeps it abstract for subclasses.
        /// </summary>
        protected StubDocumentItem()
        {
        }
    }
}
