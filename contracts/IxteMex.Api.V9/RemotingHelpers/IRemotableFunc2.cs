using System;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableFunc<T, TResult>
    {
        IDisposable Invoke(RemotableAction<T> action);
    }
}
