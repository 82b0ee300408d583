using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
    /// Кассовое внешнее устройство
    /// </summary>
    public interface IAgent : IServerEntity, IRootEntity
    {
	    /// <summary>
	    /// Возможные сетевые адреса
	    /// </summary>
	    IReadOnlyCollection<string> Addresses { get; }

	    /// <summary>
	    /// Человекочитаемое имя кассовой программы
	    /// </summary>
	    string Name {get; }
    }
}
