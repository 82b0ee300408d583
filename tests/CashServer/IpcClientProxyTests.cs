using System;
using System.Threading.Tasks;
using Brarovo.CashServer.Sync;
using Brarovo.Framework.Exceptions;
using IpcServiceFramework.Client;
using IpcServiceFramework.Data.Dto;
using IpcServiceFramework.Data.Exceptions;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    public interface IEchoContract
    {
        string Echo(string text);
    }

    /// <summary>
    /// A call through the IPC proxy goes out as a request naming the contract and the method, and an
    /// endpoint nobody listens at comes back as the cash server's "endpoint not found", which callers
    /// tell apart from a failed call.
    /// </summary>
    public class IpcClientProxyTests
    {
        [Fact]
        public void CallGoesOutAsRequestOfContractMethod()
        {
            IpcRequest sent = null;
            var client = Substitute.For<IIpcClient>();
            client.InvokeImmediateAsync<IEchoContract, object>(Arg.Do<IpcRequest>(request => sent = request), Arg.Any<int>())
                .Returns(Task.FromResult<object>("pong"));

            Assert.Equal("pong", IpcClientProxy<IEchoContract>.Decorate(client).Echo("ping"));
            Assert.Equal("IEchoContract", sent.ServiceName);
            Assert.Equal("Echo", sent.MethodName);
            Assert.Equal(new object[] { "ping" }, sent.Parameters);
            Assert.Equal(new[] { typeof(string) }, sent.ParameterTypes);
        }

        [Fact]
        public void UnreachableEndpointIsEndpointNotFound()
        {
            var client = Substitute.For<IIpcClient>();
            client.InvokeImmediateAsync<IEchoContract, object>(Arg.Any<IpcRequest>(), Arg.Any<int>())
                .Returns(Task.FromException<object>(new IpcEndpointUnavailableException("No IPC endpoint.", null)));

            Assert.Throws<BrarovoEndpointNotFoundException>(() => IpcClientProxy<IEchoContract>.Decorate(client).Echo("ping"));
        }
    }
}
