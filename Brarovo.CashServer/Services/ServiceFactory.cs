using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Static entity used to initialize the service factory. Please never use it
	/// if you need to write unit tests locally, since the static initialization
	/// will be will be created only once per session, and can not be changed after,
	/// making it immposible to write tests.
	/// </summary>
	public static class ServiceFactory
	{
		/// <summary>
		/// Экземпляр фабрики сервисов.<see cref="IServiceFactory"/>.
		/// </summary>
		[Obsolete(
			"Правильнее получать сервис из конструктора. Будет удален в https://tracker.example/browse/RMS-57676.")]
		public static IServiceFactory Instance => cachedInstance.Value;

		/// <summary>
		/// Resolution from the container is deferred until the first read of Instance and then
		/// cached, so the container must be configured before that first access.
		/// </summary>
		private static readonly LazyObject<IServiceFactory> cachedInstance =
			new LazyObject<IServiceFactory>(() => DiHelper.Container.Resolve<IServiceFactory>());
	}
}
