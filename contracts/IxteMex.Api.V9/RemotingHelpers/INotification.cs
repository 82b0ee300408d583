using System;

namespace IxteMex.Api.RemotingHelpers
{
    public interface INotification<T>
    {
        IDisposable Subscribe(Action<T> handler);
    }
}
