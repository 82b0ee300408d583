/*
 * Exposes the "getNoticesByRevision" method of the "notices" service in the three call forms. Each
 * form passes an Int32 revision through one readonly caller and yields an ICollection of Notice.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class NoticeService : INoticeService
    {
        private readonly RemoteMethodCaller getNoticesByRevisionCaller;

        internal NoticeService()
        {
            getNoticesByRevisionCaller =
                new RemoteMethodCaller("notices", "getNoticesByRevision");
            // A single Int32 argument named "revision"; each form boxes it into the Object array.
            getNoticesByRevisionCaller.AddArg("revision", typeof (Int32));
        }

        public IServiceMethodCall<ICollection<Notice>> GetNoticesByRevision (Int32 revision)
        {
            return getNoticesByRevisionCaller.CreateCall<ICollection<Notice>>(
                new Object[] { revision } );
        }

        /// <summary>
        /// The callback receives the ICollection&lt;Notice&gt; result through the generic CallAsync
        /// overload. resultHandler is passed before errorHandler.
        /// </summary>
        public void GetNoticesByRevision (Int32 revision, AsyncErrorHandler errorHandler, Action<ICollection<Notice>> resultHandler)
        {
            getNoticesByRevisionCaller.CallAsync<ICollection<Notice>>( new Object[] { revision },
                resultHandler, errorHandler );
        }

        public Task<ICollection<Notice>> GetNoticesByRevision(Int32 revision, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getNoticesByRevisionCaller.Call<ICollection<Notice>>( new Object[] { revision }, asyncState, requestTimeout);
        }
    }
}
