using System;
using System.Reactive;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
    /// <summary>
    /// Базовый класс моделей фильтров
    /// </summary>
    public interface IFilterModel<T>
    {
        /// <summary>
        /// Проверяет, удовлетворяет ли заданный объект текущему критерию фильтрации
        /// </summary>
        /// <param name="obj">Объект, который необходимо проверить</param>
        /// <returns></returns>
        bool Check(T obj);

        /// <summary>
        /// Событие, которое сработает при необходимости пересчитать объекты на предмет
        /// их попадания под критерий из текущего фильтра
        /// </summary>
        IObservable<Unit> CriterionChanged { get; }
    }
}
