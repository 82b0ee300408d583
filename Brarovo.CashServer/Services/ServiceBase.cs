namespace Brarovo.CashServer.Services
{
    using System;

    using Microsoft.Extensions.DependencyInjection;

    using log4net;

    using Framework.Common;

    /// <summary>
    /// Базовый класс для серверных сервисов.
    /// </summary>
    internal abstract class ServiceBase
    {
        private ILog log;

        /// <summary>
        /// Создает объект базового класса серверных сервисов.
        /// </summary>
        /// При наличии сервиса факториии из аргументов, используется именно он.
        /// <param name="serviceProvider">Контейнер зависимосей.</param>
        /// <param name="customLog">Пользовательский лог, перепоределяет лог по умолчанию(тип класса).</param>
        protected ServiceBase(IServiceProvider serviceProvider = null, ILog customLog = null)
        {
            // The factory is static, so each construction with a provider replaces it for every
            // subclass; constructing without a provider leaves the last one in place.
            services = serviceProvider?.GetRequiredService<IServiceFactory>();
            // A null log is resolved lazily on first access, named after the runtime type of the
            // subclass rather than ServiceBase.
            log = customLog;
        }

        /// <summary>
        /// While null, Services falls back to ServiceFactory.Instance.
        /// </summary>
        private static IServiceFactory services;

        /// <summary>
        /// Фабрика сервисов.
        /// </summary>
        [Obsolete("Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676.")]
        protected static IServiceFactory Services => services ?? ServiceFactory.Instance;

        /// <summary>
        /// Лог
        /// </summary>
        protected ILog Log => log ?? (log = LogFactory.Instance.GetLogger(GetType()));
    }
}
