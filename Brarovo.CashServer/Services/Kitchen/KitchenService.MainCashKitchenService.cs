using System.Collections.Concurrent;
using FluentValidation;
using log4net;
using log4net.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Brarovo.CashServer.Common.Extensions;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Configs.DeliveryRestrictions;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.CodingService;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Replication;
using Brarovo.CashServer.Services.Replication;
using Brarovo.CashServer.Services.Replication.Entities;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Services.SchedulerService;
using Brarovo.CashServer.Services.Scheduling;
using Brarovo.CashServer.Services.SystemConstants;
using Brarovo.CashServer.Services.Utility;
using Brarovo.CashServer.Sync;
using Brarovo.CashServer.Utils;
using Brarovo.CashServer.Utils.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal partial class KitchenService
	{
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance
		{
		}
	}
}
