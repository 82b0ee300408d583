using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис работы с плагинами
    /// </summary>
    public interface IPluginsService : IDisposable
    {
        /// <summary>
        /// Оповещает сервис о том, что модели были созданы.
        /// </summary>
        void NotifyModelsCreated();

        /// <summary>
        /// Показывает были ли загружены модели.
        /// </summary>
        bool ModelsCreated { get; }

        /// <summary>
        /// Запускает плагины
        /// </summary>
        /// <param name="pluginNames">Список плагинов</param>
        void StartPlugins(IReadOnlyCollection<string> pluginNames);

        /// <summary>
        /// Останавливает плагины
        /// </summary>
        /// <param name="pluginNames">Список плагинов</param>
        void StopPlugins(IReadOnlyCollection<string> pluginNames);

        /// <summary>
        /// Приостанавливает запуск процессов плагинов
        /// </summary>
        /// <param name="token">Отменяющий токен</param>
        void SuspendPluginHosting(CancellationToken token);

        /// <summary>
        /// Возобновляет запуск процессов плагинов
        /// </summary>
        /// <param name="token">Отменяющий токен</param>
        void ResumePluginHosting(CancellationToken token);

        /// <summary>
        /// Выполняет сканирование на наличие плагинов.
        /// </summary>
        void RescanPlugins();

        /// <summary>
        /// Возвращает процессы плагинов с названиями подпроцессов,
        /// в которых они запущены.
        /// </summary>
        IReadOnlyCollection<(Process process, string subprocess)> HostProcessesWithSubprocessName { get; }
    }
}
