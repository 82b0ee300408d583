/*
 * Fills EntitiesRegistry with the cash server's entity types. It first scans its own assembly for
 * classes marked with any of three entity attributes and registers each under its full name. It
 * then registers a fixed set of helper collections, config, task and result types under explicit
 * names. Finally it hands off to AgentMessagesCastList for that class's own registrations. A type
 * that has none of the attributes and is absent from the explicit list is not registered by this
 * method.
 */
using System;
using System.Reflection;
using log4net;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Data.Printing;
using Brarovo.Data.Printing.Datasource;
using Brarovo.Data.Printing.Services;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Brarovo.CashServer.Services;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;
using ChequeTask = Brarovo.Data.ChequeTask;
using CustomerDisplayIdleTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayIdleTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using DirectIoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask;
using Ffd10CorrectionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Ffd10CorrectionTask;
using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask;
using OpenDrawerTask = Brarovo.CashServer.Services.Data.AgentTasks.OpenDrawerTask;
using OpenSessionTask = Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using BillTask = Brarovo.CashServer.Services.Data.AgentTasks.BillTask;
using BuildCashResultTask = Brarovo.CashServer.Services.Data.AgentTasks.BuildCashResultTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using GetCashRegisterStatusTask = Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask;
using GetPrinterStateTask = Brarovo.CashServer.Services.Data.AgentTasks.GetPrinterStateTask;
using SetDeviceListTask = Brarovo.CashServer.Services.Data.AgentTasks.SetDeviceListTask;

namespace Brarovo.CashServer.Data
{
	public static class CashServerEntityRegister
	{
		public static void RegisterCashServerEntities()
		{
			IEnumerable<Type> types;

			try
			{
				// The attribute checks pass inherit as true, so attributes inherited from base
				// classes also count, as far as each attribute allows inheritance. Where is
				// deferred, so these checks actually run in the foreach below, and only GetTypes
				// itself is inside this try.
				types = typeof(CashServerEntityRegister).Assembly.GetTypes().Where(
						type => type.IsDefined(typeof(CashServerDataClassAttribute), true) ||
						type.IsDefined(typeof(FrontRootEntityAttribute), true) ||
						type.IsDefined(typeof(ServerRootEntityAttribute), true));
			}
			catch(ReflectionTypeLoadException ex)
			{
				// GetTypes fails as a whole when some types cannot load. Each loader exception
				// message is logged so the cause is visible, and then the original exception is
				// rethrown with its stack intact.
				foreach(Exception inner in ex.LoaderExceptions)
				{
					Log.Error(inner.Message);
				}
				throw;
			}

			foreach (var type in types)
				EntitiesRegistry.AddTypeWithFullName(type);

			// Open generic collection types are registered under short names that carry no generic
			// arguments.
			EntitiesRegistry.AddType(typeof(CloneSafeSynchronizedDictionary<,>), "CloneSafeSynchronizedDictionary");
			EntitiesRegistry.AddType(typeof(CloneSafeSynchronizedList<>), "CloneSafeSynchronizedList");
			EntitiesRegistry.AddType(typeof(DeepCloneSafeSynchronizedList<>), "DeepCloneSafeSynchronizedList");
			// The name string places this type in Brarovo.CashServer.Config rather than in the
			// Services.Config namespace where it is declared, so data carrying that name resolves
			// to this type.
			EntitiesRegistry.AddType(typeof(CashServerDebugConfig), "Brarovo.CashServer.Config.CashServerDebugConfig, Brarovo.CashServer");
			// Task types here resolve through the using aliases at the top. ChequeTask is the
			// Brarovo.Data class, and the others come from the AgentTasks or FrontAgentMessages
			// namespaces, so editing an alias changes which class a name maps to.
			EntitiesRegistry.AddType(typeof(SetDeviceListTask), "SetDeviceListTask");
			EntitiesRegistry.AddType(typeof(BillTask), "BillTask");
			EntitiesRegistry.AddType(typeof(BuildCashResultTask), "BuildCashResultTask");
			EntitiesRegistry.AddType(typeof(CashRegisterStatus), "CashRegisterStatus");
			EntitiesRegistry.AddType(typeof(CashRegisterVatData), "CashRegisterVatData");
			EntitiesRegistry.AddType(typeof(ChequeTask), "ChequeTask");
			EntitiesRegistry.AddType(typeof(Ffd10CorrectionTask), "Ffd10CorrectionTask");
			EntitiesRegistry.AddType(typeof(Ffd11CorrectionTask), "Ffd11CorrectionTask");
			EntitiesRegistry.AddType(typeof(GetFiscalTagsTask), "GetFiscalTagsTask");
			EntitiesRegistry.AddType(typeof(FiscalTagsResult), "FiscalTagsResult");
			EntitiesRegistry.AddType(typeof(CustomerDisplayIdleTask), "CustomerDisplayIdleTask");
			EntitiesRegistry.AddType(typeof(CustomerDisplayTextTask), "CustomerDisplayTextTask");
			// Low-level IO
			EntitiesRegistry.AddType(typeof(DirectIoResult), "DirectIoResult");
			EntitiesRegistry.AddType(typeof(DirectIoTask), "DirectIoTask");
			EntitiesRegistry.AddType(typeof(QueryInfoResult), "QueryInfoResult");
			EntitiesRegistry.AddType(typeof(SupportedCommand), "SupportedCommand");

			EntitiesRegistry.AddType(typeof(CheckFfd12MarkingResult), "CheckFfd12MarkingResult");
			EntitiesRegistry.AddType(typeof(CheckFfd12MarkingTask), "CheckFfd12MarkingTask");

			EntitiesRegistry.AddType(typeof(GetCashRegisterStatusTask), "GetCashRegisterStatusTask");
			EntitiesRegistry.AddType(typeof(OpenDrawerTask), "OpenDrawerTask");
			EntitiesRegistry.AddType(typeof(OpenSessionTask), "OpenSessionTask");
			EntitiesRegistry.AddType(typeof(PayInTask), "PayInTask");
			EntitiesRegistry.AddType(typeof(PayOutTask), "PayOutTask");
			EntitiesRegistry.AddType(typeof(PrintTextTask), "PrintTextTask");
			EntitiesRegistry.AddType(typeof(XReportTask), "XReportTask");
			EntitiesRegistry.AddType(typeof(ZReportTask), "ZReportTask");
			EntitiesRegistry.AddType(typeof(GetPrinterStateTask), "GetPrinterStateTask");
			EntitiesRegistry.AddType(typeof(PrinterStateResult), "PrinterStateResult");
			EntitiesRegistry.AddType(typeof(ServerResult<>), "ServerResult");
			EntitiesRegistry.AddType(typeof(EntitiesUpdate), "EntitiesUpdate");

			// Runs after all the registrations above, so those names are already in the registry
			// when AgentMessagesCastList adds its own.
			AgentMessagesCastList.RegisterCashServerEntities();
		}

		/// <summary>
		/// Logger for the loader exception messages written in RegisterCashServerEntities.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CashServerEntityRegister));
	}
}
