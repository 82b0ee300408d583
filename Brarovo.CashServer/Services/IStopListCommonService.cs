using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
  /// <summary> сервис для работы со стоп листом</summary>
  public interface IStopListCommonService {

    /// <summary> Получение широковещательную группу</summary>
    IGroup GetGroup();

    /// <summary> конвертируем стоп лист айтем в фронтБаланс</summary>
    IFrontBalance ConvertToFrontBalance(Brarovo.Data.StopListItem currentStopListItem);
  }
}
