extern alias IxteMexApiV7;
using System;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using System.Reactive.Disposables;

namespace IxteMex.Api.V7.Extensions
{
    using IxteMexApiV7::IxteMex.Api;
  [Serializable]
  internal sealed class SerializableNotification<T> : INotification<T>
  {
    private readonly Func<RemotableAction<T>, IDisposable> notification;

    public SerializableNotification(Func<RemotableAction<T>, IDisposable> notification)
    {
      if (notification == null)
      {
        throw new ArgumentNullException("notification");
      }

      this.notification = notification;
    }

    public IDisposable Subscribe(Action<T> handler)
    {
      if (handler == null)
      {
        throw new ArgumentNullException("handler");
      }

      var action = new RemotableAction<T>(handler);
      var subscription = notification(action);
      return new CompositeDisposable(subscription, action);
    }
  }
}
