using System;

namespace IxteMex.Api
{
    public interface INotification<T>
    {
        IDisposable Subscribe(Action<T> handler);
    }
}
