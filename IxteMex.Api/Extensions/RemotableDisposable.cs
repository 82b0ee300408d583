using System;
using System.Runtime.Remoting;
using System.Security;
using Brarovo.Framework.Common.CodeContracts;

namespace IxteMex.Api.Extensions
{
    /// <summary>
    /// Представляет прозрачный удалённый доступ к реализованному в другом <see cref="AppDomain"/>'е <see cref="IDisposable"/>.
    /// </summary>
    internal sealed class RemotableDisposable : MarshalByRefObject, IDisposable
    {
        private readonly IDisposable underlyingSubscription;

        /// <inheritdoc />
        public override object InitializeLifetimeService()
        {
            // A null lease means the proxy never expires, so Dispose has to disconnect it.
            return null;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RemotableDisposable"/> с указанной подпиской.
        /// </summary>
        /// <param name="underlyingSubscription">
        /// Подписка, от которой осуществляется разрыв при вызове метода <see cref="Dispose"/>.
        /// </param>
        public RemotableDisposable(IDisposable underlyingSubscription)
        {
            this.underlyingSubscription = underlyingSubscription;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // The underlying subscription is released first, then the remote reference is cut. A
            // second call disposes the subscription again.
            underlyingSubscription.Dispose();
            RemotingServices.Disconnect(this);
        }
    }
}
