/*
 * Holds the shared log4net logger for ServiceLocator and its nested stop logger.
 */
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Sync
{
	internal static class ServiceLocatorLog
	{
			internal static readonly ILog Instance = LogFactory.Instance.GetLogger<ServiceLocator>();
	}
}
