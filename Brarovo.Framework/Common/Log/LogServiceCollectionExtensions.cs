using Microsoft.Extensions.DependencyInjection;

namespace Brarovo.Framework.Common.Log
{
    public static class LogServiceCollectionExtensions
    {
        /// <summary>Registers the process's <see cref="ILogFactory"/>, so services can take it by injection.</summary>
        public static IServiceCollection RegisterLogFactory(this IServiceCollection services)
        {
            return services.AddSingleton(LogFactory.Instance);
        }
    }
}
