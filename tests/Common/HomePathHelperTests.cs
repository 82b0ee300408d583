using System;
using System.IO;
using IxteMex.Common.Core;
using Xunit;

namespace Brarovo.Tests.Common
{
    public class HomePathHelperTests
    {
        [Fact]
        public void HomePathIsVendorCashServerUnderTheOverriddenFolderAndBackupsAreItsSibling()
        {
            var appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                HomePathHelper.SetCustomGetAppDataPathHandler(() => appData);
                HomePathHelper.InitHomePath(true);

                Assert.Equal(Path.Combine(appData, "braratro", "CashServer"), HomePathHelper.HomePath);
                Assert.True(Directory.Exists(HomePathHelper.HomePath));
                Assert.Equal(Path.Combine(appData, "braratro", "Backups"), HomePathHelper.BackupsPath);
            }
            finally
            {
                HomePathHelper.SetCustomGetAppDataPathHandler(null);
                HomePathHelper.InitHomePath(false);
                if (Directory.Exists(appData))
                    Directory.Delete(appData, true);
            }
        }
    }
}
