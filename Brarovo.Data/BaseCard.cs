using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Base of the cards of external card systems (the derived classes hold their own data).
    /// </summary>
    [DataClass("BaseCard")]
    public abstract class BaseCard
    {
        protected BaseCard()
        {
        }
    }
}
