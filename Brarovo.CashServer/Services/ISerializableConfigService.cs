using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services {
  /// <summary> Сервис, обеспечивающий сериализацию конфигурации. </summary>
  public interface ISerializableConfigService : IInitable {
    /// <summary> Конфигурация кассового сервера. </summary>
    ICashServerConfig CashServerConfig { get; }

    /// <summary> Конфигурация подсистемы работы с устройствами, считывающими магнитные карты. </summary>
    ICardReaderConfig CardReaderConfig { get; }

  }
}
