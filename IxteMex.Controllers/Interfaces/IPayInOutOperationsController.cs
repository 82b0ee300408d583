using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с внесениями/изъятиями.
    /// </summary>
    public interface IPayInOutOperationsController
    {
        /// <summary>
        /// Открывает экран внесения.
        /// </summary>
        /// <param name="cafeSession">Кассовая смена.</param>
        void MakePayIn(ICafeSession cafeSession);
        /// <summary>
        /// Открывает экран изъятия.
        /// </summary>
        /// <param name="cafeSession">Кассовая смена.</param>
        void MakePayOut(ICafeSession cafeSession);

        /// <summary>
        /// Осуществляет внесение или изъятие.
        /// </summary>
        /// <param name="payInOutModel">Модель внесения или изъятия.</param>
        /// <param name="isWaiterDebt">Это долг официанта?</param>
        /// <param name="limitSum">Ограничение внесения или изъятия.</param>
        bool MakePayInOrOut(IPayInOutModel payInOutModel, bool isWaiterDebt, decimal? limitSum);
    }
}
