using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A cash session of a front, as the data classes know it (<see cref="CafeSessionProperties"/>).
    /// </summary>
    [DataClass("ICafeSession")]
    public interface ICafeSession
    {
    }
}
