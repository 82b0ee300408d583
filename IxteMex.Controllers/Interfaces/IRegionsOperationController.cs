using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с регионами. На данный момент предоставляет только поиск регионов.
    /// </summary>
    public interface IRegionsOperationController
    {
        /// <summary>
        /// Выбрать регион, начиная с региона <paramref name="initiallySelectedRegion"/>.
        /// </summary>
        /// <param name="initiallySelectedRegion">Регион, который выбран в данный момент.</param>
        /// <returns>Был ли выбран какой-либо регион и сам выбранный регион, если таковой был.</returns>
        Pair<bool, IRegion> SearchRegion(IRegion initiallySelectedRegion);
    }
}
