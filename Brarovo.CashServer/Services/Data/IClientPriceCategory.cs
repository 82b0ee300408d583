using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Ценовая категория клиента
    /// </summary>
    public interface IClientPriceCategory : IServerEntity
    {
        /// <summary>
        /// Код
        /// </summary>
        string Code { get; }
        
        /// <summary>
        /// Имя
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// Устанавливается в заказе вручную
        /// </summary>
        bool AssignableManually { get; }
    }
}
