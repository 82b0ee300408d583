using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.Framework.Common;
using Xunit;

namespace Brarovo.Tests.Programs
{
    /// <summary>
    /// The device agent's host program as the cash server's OutOfProcHostsService starts it: its start
    /// arguments (StartupParams' command line) reach it whole, it signals the started event, answers on
    /// the channel of its index and logs to its file; disposing it ends it. Off Windows the helper lists
    /// the channels it publishes by their index, where Mono's IPC channel keeps them.
    /// </summary>
    public class OutOfProcHostTests
    {
        public sealed class ChannelProbe : MarshalByRefObject
        {
        }

        [Fact]
        public void TheHostReadsItsStartArgumentsAnswersOnItsChannelAndEndsWhenDisposed()
        {
            var home = Path.Combine(Path.GetTempPath(), "host home " + Guid.NewGuid());
            var index = 900 + new Random().Next(99);
            var startupParams = new StartupParams(Process.GetCurrentProcess().Id, index, home, "HostStarted_" + Guid.NewGuid(), string.Empty, "agent.log");
            var channel = RemotingHelper.RegisterSingletonObjectLight<IOutOfProcHost>();
            try
            {
                using (var started = NamedEventHelper.OpenExistingOrCreateNew(startupParams.HostStartedEventName, instantSet: true))
                using (var process = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brarovo.CashServer.OutOfProcHost.exe"), startupParams.ToString()) { UseShellExecute = false }))
                {
                    Assert.True(started.WaitOne(TimeSpan.FromSeconds(30)));
                    var host = RemotingHelper.GetObjectFromChannel<IOutOfProcHost>(RemotingHelper.GetChannelName(nameof(IOutOfProcHost), index));
                    Assert.Equal(process.Id, host.ProcessId);
                    Assert.True(File.Exists(Path.Combine(home, "Logs", "agent.log")));

                    host.Dispose();
                    Assert.True(process.WaitForExit(10000));
                }
            }
            finally
            {
                ChannelServices.UnregisterChannel(channel);
            }
        }

        [Fact]
        public void TheObjectsPublishedUnderAnIndexedChannelAreListedByTheirIndex()
        {
            RemotingHelper.RegisterSingletonObjectForUsingThroughIpc<ChannelProbe>(new ChannelProbe(), RemotingHelper.GetChannelName(nameof(ChannelProbe), 41));
            try
            {
                Assert.Contains(41, RemotingHelper.GetAllRegisteredObjectsIdentifiers<ChannelProbe>());
            }
            finally
            {
                RemotingHelper.UnregisterSingletonObject(typeof(ChannelProbe));
            }
        }
    }
}
