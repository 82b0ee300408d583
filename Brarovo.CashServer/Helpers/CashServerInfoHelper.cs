/*
 * Records that the last shutdown was correct. When the server info file exists, it is loaded, its
 * shutdown flag is set and it is saved back, and a failed load throws instead of writing. Without
 * the file nothing is saved, yet the success message is still logged.
 */
using System.IO;
using Brarovo.CashServer.Configs;
using Brarovo.Framework.Common;
using Brarovo.Framework.Xml;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Helpers
{
    public class CashServerInfoHelper
    {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<CashServerInfoHelper>();

        public static void SetLastShutdownIsCorrect()
        {
            if (File.Exists(HomePathHelper.CashServerInfoFile))
            {
                if (SafeObjectStateSaver.TryLoadFromFileSafe(HomePathHelper.CashServerInfoFile,
                    out CashServerInfo cashServerInfo) != LoadState.Success)
                    throw new BrarovoException("Cannot write shutdown flag");

                cashServerInfo.IsLastShutdownCorrect = true;

                SafeObjectStateSaver.SaveToFile(HomePathHelper.CashServerInfoFile, cashServerInfo);
            }
            Log.Info("Shutdown is correct");
        }
    }
}
