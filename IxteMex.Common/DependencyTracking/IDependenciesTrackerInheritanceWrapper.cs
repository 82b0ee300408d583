using System;

using Brarovo.Framework.Common.ObjectPaths;

using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;

using System.Windows;

namespace IxteMex.Common.DependencyTracking
{
    /// <summary>
    /// Класс предоставляет возможность отслеживать изменения объекта <see cref="DependencyObject"/>, который явялется базовым для типа
    ///     <typeparamref name="TDerived"/>.
    ///     Нужен, когда объект будет иметь только один тип (не будет использоваться для объектов нескольких типов)
    /// </summary>
    /// <remarks>
    /// вычисляет значение только при вычислении указанного свойства
    /// </remarks>
    /// <typeparam name="TDerived">Тип, для объектов которого будет использоваться класс</typeparam>
    public interface IDependenciesTrackerInheritanceWrapper<TDerived> where TDerived : DependencyObject
    {
        /// <summary>
        /// Register adds an object to tracking and UnRegister removes it. IsRegistered,
        /// IsCompletelyRegistered, IsTracking and IsPaused report how far that has gone.
        /// </summary>
        void Register(TDerived dependencyObject);

        void UnRegister(TDerived dependencyObject);

        bool IsRegistered(TDerived dependencyObject);

        bool IsCompletelyRegistered(TDerived dependencyObject);

        bool IsTracking(TDerived dependencyObject);

        bool IsPaused(TDerived dependencyObject);

        /// <summary>
        /// Suspends tracking of one object until the returned handle is disposed.
        /// </summary>
        IDisposable WithoutTrackingOf(TDerived obj);

        /// <summary>
        /// Добавляет значения, от которых зависит только одно конкретное свойство
        /// </summary>
        /// <typeparam name="TProp">Тип свойства, от котрого зависит добавляемое свойство</typeparam>
        /// <param name="dependentProperty">Свойство, для которого будем отслеживать зависимости</param>
        /// <param name="evaluator">Функция, позволяющая вычислить значение свойства, для которого будем отслеживать зависимости</param>
        /// <param name="path">Вновь созданное отслеживаемое свойство</param>
        /// <param name="paths">Функция, отражающая зависимость свойства от других свойств</param>
        /// <returns>Созданный динамический DP</returns>
        IDependenciesTrackerInheritanceWrapper<TDerived> AddDependency<TProp>(
            DependencyPropertyKey dependentProperty,
            Func<TDerived, TProp> evaluator, 
            ObjectPath.Path path, 
            params ObjectPath.Path[] paths);

        /// <summary>
        /// Replaces an inherited dependency. The evaluator receives the object and a function that
        /// yields the base evaluation, so the override can build on the base value. additionalPaths
        /// extend the tracked paths.
        /// </summary>
        IDependenciesTrackerInheritanceWrapper<TDerived> OverrideDependency<TProp>(
            DependencyPropertyKey dependentProperty, 
            Func<TDerived, Func<TProp>, TProp> evaluator, 
            params ObjectPath.Path[] additionalPaths);
    }
}
