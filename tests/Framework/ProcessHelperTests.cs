using System.Diagnostics;
using Brarovo.CrossPlatformUtils;
using Xunit;

namespace Brarovo.Tests.Framework
{
    /// <summary>
    /// The plug-in host admits a plug-in process without the developer licence only when the
    /// service started it: that rests on reading a process's parent.
    /// </summary>
    public class ProcessHelperTests
    {
        [Fact]
        public void AChildProcessNamesItsStarterAsParent()
        {
            var child = Process.Start(new ProcessStartInfo("sleep", "5") { UseShellExecute = false });
            try
            {
                Assert.Equal(Process.GetCurrentProcess().Id, child.ParentProcessId());
            }
            finally
            {
                child.Kill();
            }
        }
    }
}
