using System.Collections.Generic;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
  /// <summary>
  /// Интерфейс поставщика информации о карте посетителя.
  /// </summary>
  public interface IGuestInfoProvider
  {
    /// <summary>
    /// A null or empty list should come with errorForUser set to text fit to show a guest.
    /// </summary>
    List<Pair<string, decimal>> GetGuestBalance(string cardTrack, out string errorForUser);
  }

  /// <summary>
  /// Serves balance queries through the one registered provider; registering again replaces the
  /// provider, never adds to it.
  /// </summary>
  public interface IGuestInfoService: IGuestInfoProvider
  {
    /// <summary>
    /// Зарегистрировать провайдер информации о карте посетителя; 
    /// заменяет уже зарегистрированный провайдер.
    /// </summary>
    /// <param name="provider">провайдер информации о карте посетителя</param>
    void RegisterGuestInfoProvider(IGuestInfoProvider provider);
  }
}
