using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Статья учета
    /// </summary>
    public interface IAccountingCategory :
        IServerEntity,
        IRootEntity
    {
        /// <summary>
        /// Название
        /// </summary>
        string Name { get; }
    }
}
