using System;

namespace IxteMex.Api
{
    public interface INotification<T, TResult>
    {
        IDisposable Subscribe(Func<T, TResult> handler);
    }
}
