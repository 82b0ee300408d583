/*
 * Exposes the single "saveNews" method of the "braratroNews" service in the three call forms. Each
 * form sends one list of ByValue-wrapped news items through the same readonly caller, which is
 * built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Proxy for the "braratroNews" remote service, offering the same three call forms.
    /// </summary>
    internal class BraratroNewsService : IBraratroNewsService
    {
        private readonly RemoteMethodCaller saveNewsCaller;

        internal BraratroNewsService()
        {
            saveNewsCaller =
                new RemoteMethodCaller("braratroNews", "saveNews");
            // The registered type is the concrete List of ByValue items, which matches the
            // parameter type of every SaveNews overload.
            saveNewsCaller.AddArg("braratroNewsItems", typeof(List<ByValue<BraratroNewsItem>>));
        }

        public IServiceMethodCall<Object> SaveNews (List<ByValue<BraratroNewsItem>> braratroNewsItems)
        {
            return saveNewsCaller.CreateCall<Object>(
                new Object[] { braratroNewsItems } );
        }

        /// <summary>
        /// The callback form passes resultHandler before errorHandler to CallAsync, the reverse of
        /// its own parameter order.
        /// </summary>
        public void SaveNews (List<ByValue<BraratroNewsItem>> braratroNewsItems, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveNewsCaller.CallAsync( new Object[] { braratroNewsItems },
                resultHandler, errorHandler );
        }

        public Task<Object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveNewsCaller.Call<Object>( new Object[] { braratroNewsItems }, asyncState, requestTimeout);
        }
    }
}
