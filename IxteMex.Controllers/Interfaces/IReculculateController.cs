using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер пересчета.
    /// </summary>
    public interface IReculculateController : IDisposable
    {
        /// <summary>
        /// Открыть денежный ящик.
        /// </summary>
        void OpenCashDrawer(ICafeSession cafeSession);

        /// <summary>
        /// Открыть денежный ящик для <paramref name="cashDrawerHolder"/>.
        /// </summary>
        void OpenCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder);

        /// <summary>
        /// Производит первоначальный пересчет для последующей работы.
        /// </summary>
        /// <param name="enteredSum">Введенная сумма.</param>
        /// <param name="cafeSession">Кассовая смена.</param>
        /// <param name="user">Текущий пользователь и его привелегии.</param>
        Pair<bool, IUncompleteRecalculateInfo> FirstRecalculate(
            decimal enteredSum, ICafeSession cafeSession, IUser user);

        /// <summary>
        /// Производит первоначальный пересчет для последующей работы.
        /// </summary>
        /// <param name="enteredSum">Введенная сумма.</param>
        /// <param name="cafeSession">Кассовая смена.</param>
        /// <param name="cashDrawerHolder">Касса, для которой выполняется пересчет.</param>
        /// <param name="user">Текущий пользователь и его привелегии.</param>
        Pair<bool, IUncompleteRecalculateInfo> FirstRecalculate(
            decimal enteredSum, ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser user);

        /// <summary>
        /// Производит финальный пересчет.
        /// </summary>
        /// <param name="enteredSum">Введенная сумма.</param>
        /// <param name="cafeSession">Кассовая смена.</param>
        /// <param name="user">Текущий пользователь и его привелегии.</param>
        /// <param name="uncompleteRecalc">Предварительные данные первого пересчета.</param>
        bool FinalizeRecalculate(
            decimal enteredSum, ICafeSession cafeSession, IUser user, IUncompleteRecalculateInfo uncompleteRecalc);

        /// <summary>
        /// Производит финальный пересчет.
        /// </summary>
        /// <param name="enteredSum">Введенная сумма.</param>
        /// <param name="cafeSession">Кассовая смена.</param>
        /// <param name="cashDrawerHolder">Касса, для которой выполняется пересчет.</param>
        /// <param name="user">Текущий пользователь и его привелегии.</param>
        /// <param name="uncompleteRecalc">Предварительные данные первого пересчета.</param>
        bool FinalizeRecalculate(
            decimal enteredSum, ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser user, IUncompleteRecalculateInfo uncompleteRecalc);
    }
}
