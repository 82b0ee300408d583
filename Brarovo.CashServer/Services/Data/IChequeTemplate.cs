using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Представляет шаблон чека.
    /// </summary>
    public interface IChequeTemplate : IServerEntity
    {
        /// <summary>
        /// Возвращает шаблон чека.
        /// </summary> 
        string Template { get; }
        /// <summary>
        /// Возвращает версию шаблона.
        /// </summary>
        int EngineVersion { get; }
    }
}
