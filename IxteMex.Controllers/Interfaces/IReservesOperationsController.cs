using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с резервной бронью.
    /// </summary>
    public interface IReservesOperationsController
    {
        /// <summary>
        /// Перемещает резерв на выбранные столы и меняет дату резерва.
        /// </summary>
        /// <param name="reserve">Резерв.</param>
        bool ReserveChangeTableAndDate(IReserveModel reserve);

        /// <summary>
        /// Создает резерв для клиента и переходит на экран редактирования резерва. 
        /// </summary>
        /// <param name="search">Параметры поиска.</param>
        /// <param name="allowSearch">Разрешать поиск.</param>
        /// <param name="isEditReservePermissionChecked">Была ли уже проведена проверка на права для операции "создание резерва" или "создание банкета".</param>
        void CreateReserveAndNavigateToIt(string search, bool allowSearch = true, bool isEditReservePermissionChecked = false);

        /// <summary>
        /// Создает резерв для клиента и переходит на экран редактирования резерва.
        /// </summary>
        /// <param name="customer">Гость.</param>
        /// <param name="isEditReservePermissionChecked">Была ли уже проведена проверка на права для операции "создание резерва" или "создание банкета".</param>
        void CreateReserveAndNavigateToIt(ICustomerEntity customer, bool isEditReservePermissionChecked = true);

        /// <summary>
        /// Создает банкет для клиента и переходит на экран редактирования резерва. 
        /// </summary>
        /// <param name="search">Параметры поиска.</param>
        /// <param name="allowSearch">Разрешать поиск.</param>
        /// <param name="isEditReservePermissionChecked">Была ли уже проведена проверка на права для операции "создание резерва" или "создание банкета".</param>
        void CreateBanquetAndNavigateToIt(string search, bool allowSearch = true, bool isEditReservePermissionChecked = false);

        /// <summary>
        /// Создает банкет для клиента и переходит на экран редактирования резерва.
        /// </summary>
        /// <param name="customer">Гость.</param>
        /// <param name="isEditReservePermissionChecked">Была ли уже проведена проверка на права для операции "создание резерва" или "создание банкета".</param>
        void CreateBanquetAndNavigateToIt(ICustomerEntity customer, bool isEditReservePermissionChecked = true);

        /// <summary>
        /// Открыть окно для редактирования указанного резерва.
        /// </summary>
        /// <param name="reserve">Резерв для редактирования.</param>
        void EditReserve(IReserveEntity reserve);

        /// <summary>
        /// Метод, возвращающий ближайшую возможную дату.
        /// </summary>
        /// <param name="preferredDate">Предпочитаемая дата.</param>
        /// <returns>Ближайшая возможная дата для создания резерва или банкета.</returns>
        DateTime GetNearestSuitableDateTime(DateTime? preferredDate);
    }
}
