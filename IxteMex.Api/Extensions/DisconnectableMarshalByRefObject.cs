using System;
using System.Runtime.Remoting;
using System.Security;
using System.Threading;

namespace IxteMex.Api.Extensions
{
    /// <summary>
    /// Предоставляет реализацию для создания объектов, прозрачно доступных в другом <see cref="AppDomain"/>'е,
    /// и автоматически обеспечивает разрыв удаленных ссылок при освобождении таких объектов.
    /// </summary>
    internal abstract class DisconnectableMarshalByRefObject : MarshalByRefObject, IDisposable
    {
        private const int IsNotDisposed = 0;
        private const int IsDisposed = 1;
        
        /// <summary>
        /// Holds IsNotDisposed or IsDisposed, and is switched atomically so that Disconnect runs
        /// only once.
        /// </summary>
        private int disposed;

        /// <summary>
        /// Breaks the remote references to an object; the host sets it when it registers its versions.
        /// </summary>
        public static Func<MarshalByRefObject, bool> Disconnect { get; set; } = RemotingServices.Disconnect;

        /// <summary>
        /// A null lease keeps the object reachable until Dispose disconnects it explicitly.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Возвращает <c>true</c>, если объект был уничтожен, иначе <c>false</c>.
        /// </summary>
        protected bool Disposed
        {
            get { return disposed == IsDisposed; }
        }

        /// <summary>
        /// Уничтожает текущий объект и разрывает любые удаленные ссылки на него.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the first caller to switch the flag disconnects; later or concurrent calls do
            // nothing.
            if (Interlocked.CompareExchange(ref disposed, IsDisposed, IsNotDisposed) == IsNotDisposed)
                Disconnect(this);
        }
    }
}
