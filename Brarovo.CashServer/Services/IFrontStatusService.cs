using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services
{
  /// <summary>
  /// Интерфейс сервиса создания статуса фронта.
  /// </summary>
  public interface IFrontStatusService: IInitable
  {
    /// <summary>
    /// Создать и вернуть состояние фронта.
    /// </summary>
    IFrontStatus CollectFrontStatus();
  }
}
