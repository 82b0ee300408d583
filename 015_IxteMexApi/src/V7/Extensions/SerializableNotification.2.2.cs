extern alias IxteMexApiV7;
using System;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using System.Reactive.Disposables;

namespace IxteMex.Api.V7.Extensions
{
    using IxteMexApiV7::IxteMex.Api;
  [Serializable]
  internal sealed class SerializableNotification<T, TResult> : INotification<T, TResult>
  {
    private readonly Func<RemotableFunc<T, TResult>, IDisposable> notification;

    public SerializableNotification(Func<RemotableFunc<T, TResult>, IDisposable> notification)
    {
      if (notification == null)
      {
        throw new ArgumentNullException("notification");
      }

      this.notification = notification;
    }

    public IDisposable Subscribe(Func<T, TResult> handler)
    {
      if (handler == null)
      {
        throw new ArgumentNullException("handler");
      }

      var func = new RemotableFunc<T, TResult>(handler);
      var subscription = notification(func);
      return new CompositeDisposable(subscription, func);
    }
  }
}
