using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Класс для работы с городами
    /// </summary>
    public interface ICityOperationController
    {
        /// <summary>
        /// Поиск города
        /// </summary>
        /// <param name="initiallySelectedRegion">Город который по умолчанию выбирается для вывода (Можно передать null,Если развоз в городе не обслуживается)</param>
        /// <returns>Выбранный город</returns>
        ICity SearchCity(ICity initiallySelectedRegion);
    }
}
