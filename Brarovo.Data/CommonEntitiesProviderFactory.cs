/*
 * Creates entity providers by resolving the base entity manager from the shared container.
 */
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	public sealed class CommonEntitiesProviderFactory : IEntitiesProviderFactory
	{
		public IEntitiesProvider Create()
		{
			return DiHelper.Container.Resolve<IBaseEntityManager>();
		}
	}
}
