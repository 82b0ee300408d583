using System;

namespace IxteMex.Api.RemotingHelpers
{
    public interface INotification<T, TResult>
    {
        IDisposable Subscribe(Func<T, TResult> handler);
    }
}
