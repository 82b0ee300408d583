/*
 * Resolves IMainController from the dependency-injection container on first access and caches it
 * in a private static property. Later reads of Instance return that same cached object.
 */
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Common.Ui
{
    public static class MainControllerInstance
    {
        private static IMainController ControllerInstance { get; set; }

        /// <summary>
        /// Возвращает экземпляр контроллера из ioc-контейнера
        /// </summary>
        [System.Obsolete("Правильнее получать контроллер из конструктора. Будет удален в https://tracker.example/browse/RMS-57676.")]
        public static IMainController Instance => ControllerInstance ?? (ControllerInstance = DiHelper.Container.Resolve<IMainController>());
    }
}
