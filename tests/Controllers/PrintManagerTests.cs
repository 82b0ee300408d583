using System;
using System.IO;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class PrintManagerTests
    {
        [Fact]
        public void StimulsoftInitRemovesTheStaleDefaultTemplatesButKeepsTheUsersOwn()
        {
            var appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                HomePathHelper.SetCustomGetAppDataPathHandler(() => appData);
                HomePathHelper.InitHomePath(true);
                Directory.CreateDirectory(HomePathHelper.ReportDefaultTemplatesPath);
                File.WriteAllText(Path.Combine(HomePathHelper.ReportDefaultTemplatesPath, "old.mrt"), "stale");
                var ownTemplate = Path.Combine(HomePathHelper.ReportTemplatesPath, "own.mrt");
                File.WriteAllText(ownTemplate, "kept");

                new PrintManager(null, null, null, null, null).InitStimulsoftReports();

                Assert.False(Directory.Exists(HomePathHelper.ReportDefaultTemplatesPath));
                Assert.True(File.Exists(ownTemplate));
            }
            finally
            {
                if (Directory.Exists(HomePathHelper.ReportTemplatesPath))
                    Directory.Delete(HomePathHelper.ReportTemplatesPath, true);
                HomePathHelper.SetCustomGetAppDataPathHandler(null);
                HomePathHelper.InitHomePath(false);
                if (Directory.Exists(appData))
                    Directory.Delete(appData, true);
            }
        }
    }
}
