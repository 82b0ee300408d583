using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A cheque printed for a card or loyalty operation (the derived classes hold its data).
    /// </summary>
    [DataClass("Cheque")]
    public abstract class Cheque
    {
        protected Cheque()
        {
        }
    }
}
