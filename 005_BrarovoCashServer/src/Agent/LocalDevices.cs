/*
 * Keeps a static snapshot of the devices that belong to the embedded agent: the default and
 * additional cash registers, a scale and the local terminal. It also passes the agent's printing
 * devices to PrintManager. Init subscribes to change events for groups, restaurant sections and
 * agent devices. Those handlers only set a reload flag, and the rebuild runs once when the
 * RmsUpdate finished event fires. The rebuild holds the same lock the public getters take, then
 * raises DevicesUpdated and may lock the UI. Dispose detaches the handlers Init attached.
 */
using log4net; 
using Brarovo.CashServer.Agent.CustomerDisplay; 
using Brarovo.CashServer.Agent.Print; 
using Brarovo.CashServer.Data; 
using Brarovo.CashServer.Data.Entities.CashServerEntities; 
using Brarovo.CashServer.Data.Sales; 
using Brarovo.CashServer.Helpers; 
using Brarovo.CashServer.Services; 
using Brarovo.CashServer.Services.Core; 
using Brarovo.CashServer.Services.Data; 
using Brarovo.Data; 
using Brarovo.Framework.Common; 
using Brarovo.Framework.Data; 
using IxteMex.Common.MVCFramework; 
using System; 
using System.Collections.Generic; 
using System.Diagnostics; 
using System.Linq; 
using AgentDevice = Brarovo.CashServer.Data.AgentDevice;
using Group = Brarovo.CashServer.Data.Group;
using RestaurantSection = Brarovo.CashServer.Data.RestaurantSection;
using Terminal = Brarovo.CashServer.Data.Terminal;

namespace Brarovo.CashServer.Agent
{
	internal static class LocalDevices
	{
		/// <summary>
		/// Read under SyncObj, so a caller gets the value from before or after a rebuild, never one
		/// from partway through. Stays null until the first rebuild, or when no local point of sale
		/// qualifies as default.
		/// </summary>
		public static ICashRegister DefaultCashRegister
		{
			get
			{
				object obj = LocalDevices.SyncObj;
				ICashRegister result;
				lock (obj)
				{
					result = LocalDevices.defaultCashRegister;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the list instance itself, not a copy. InitCashRegister clears and refills that
		/// same instance in place, so callers that keep the reference see later rebuilds.
		/// </summary>
		public static List<ICashRegister> CashRegisters
		{
			get
			{
				object obj = LocalDevices.SyncObj;
				List<ICashRegister> result;
				lock (obj)
				{
					result = LocalDevices.cashRegisters;
				}
				return result;
			}
		}

		public static IScaleDevice Scale
		{
			get
			{
				object obj = LocalDevices.SyncObj;
				IScaleDevice result;
				lock (obj)
				{
					result = LocalDevices.scale;
				}
				return result;
			}
		}

		public static Terminal LocalTerminal
		{
			get
			{
				object obj = LocalDevices.SyncObj;
				Terminal result;
				lock (obj)
				{
					result = LocalDevices.localTerminal;
				}
				return result;
			}
		}

		/// <summary>
		/// Only attaches handlers and loads nothing. The getters stay null until a change event is
		/// followed by a finished update, because needReloadDevices starts false.
		/// </summary>
		public static void Init()
		{
			ServiceFactory.Instance.ServerEntities.AddListener<Group>(new Action<EntityChangedEventArgs<Group>>(LocalDevices.OnGroupUpdated));
			ServiceFactory.Instance.ServerEntities.AddListener<RestaurantSection>(new Action<EntityChangedEventArgs<RestaurantSection>>(LocalDevices.OnSectionUpdated));
			ServiceFactory.Instance.ServerEntities.AddListener<AgentDevice>(new Action<EntityChangedEventArgs<AgentDevice>>(LocalDevices.OnAgentDeviceUpdated));
			ServiceFactory.Instance.RmsUpdate.UpdateFinished += LocalDevices.OnUpdateFinished;
			PrintManager.SubscribeForObjectChangedEvents();
		}

		/// <summary>
		/// Removes the three entity listeners and the update handler. Call it only after Init.
		/// </summary>
		public static void Dispose()
		{
			ServiceFactory.Instance.ServerEntities.RemoveListener<Group>(new Action<EntityChangedEventArgs<Group>>(LocalDevices.OnGroupUpdated));
			ServiceFactory.Instance.ServerEntities.RemoveListener<RestaurantSection>(new Action<EntityChangedEventArgs<RestaurantSection>>(LocalDevices.OnSectionUpdated));
			ServiceFactory.Instance.ServerEntities.RemoveListener<AgentDevice>(new Action<EntityChangedEventArgs<AgentDevice>>(LocalDevices.OnAgentDeviceUpdated));
			ServiceFactory.Instance.RmsUpdate.UpdateFinished -= LocalDevices.OnUpdateFinished;
		}

		private static ILog Log
		{
			get
			{
				return LocalDevices.logWrapper.Log;
			}
		}

		/// <summary>
		/// Many change notifications during one update produce a single rebuild here. The flag is
		/// cleared last, so if the rebuild throws, the flag stays true and the next finished update
		/// tries again.
		/// </summary>
		private static void OnUpdateFinished()
		{
			if (!LocalDevices.needReloadDevices)
			{
				return;
			}
			object obj = LocalDevices.SyncObj;
			lock (obj)
			{
				LocalDevices.TypicalLocalDevicesInitialization();
			}
			// Raised after the lock is released, so subscribers on other threads can read the
			// getters without blocking on the rebuild.
			Action devicesUpdated = LocalDevices.DevicesUpdated;
			if (devicesUpdated != null)
			{
				devicesUpdated();
			}
			LocalDevices.CheckGroup();
			LocalDevices.needReloadDevices = false;
		}

		/// <summary>
		/// Only devices of the embedded agent mark a reload. Any group or section change does.
		/// </summary>
		private static void OnAgentDeviceUpdated(EntityChangedEventArgs<AgentDevice> e)
		{
			if (e.Entity.AgentId == AgentWrapper.EmbeddedAgentId)
			{
				LocalDevices.needReloadDevices = true;
			}
		}

		private static void OnGroupUpdated(EntityChangedEventArgs<Group> e)
		{
			LocalDevices.needReloadDevices = true;
		}

		private static void OnSectionUpdated(EntityChangedEventArgs<RestaurantSection> e)
		{
			LocalDevices.needReloadDevices = true;
		}

		public static event Action DevicesUpdated;

		/// <summary>
		/// Runs under SyncObj, called from OnUpdateFinished. Cash registers are resolved first,
		/// then the scale, the customer display, the terminal and the printers.
		/// </summary>
		private static void TypicalLocalDevicesInitialization()
		{
			LocalDevices.Log.Debug("Start init local devices..");
			Stopwatch stopwatch = Stopwatch.StartNew();
			LocalDevices.InitCashRegister();
			IServerEntitiesManager serverEntities = ServiceFactory.Instance.ServerEntities;
			Guid embeddedAgentId = AgentWrapper.EmbeddedAgentId;
			// When the agent has several scales, the first one returned wins.
			LocalDevices.scale = Enumerable.FirstOrDefault<ScaleDevice>(serverEntities.GetAllNotDeleted<ScaleDevice>((ScaleDevice device) => device.AgentId == embeddedAgentId));
			LocalDevices.Log.DebugFormat("Scale: {0}", (LocalDevices.scale == null) ? "not found" : LocalDevices.scale.ToString());
			// The internal display is the first local register with UseCustomerDisplay set. The
			// external display is the first local CustomerDisplayDevice. Either can be null when
			// passed to InitDisplayProcessor.
			CashRegister InternalRegister = Enumerable.FirstOrDefault<CashRegister>(serverEntities.GetAllNotDeleted<CashRegister>((CashRegister device) => device.AgentId == embeddedAgentId), (CashRegister cashRegister) => cashRegister.UseCustomerDisplay);
			CustomerDisplayDevice CustomerDisplay = Enumerable.FirstOrDefault<CustomerDisplayDevice>(serverEntities.GetAllNotDeleted<CustomerDisplayDevice>((CustomerDisplayDevice device) => device.AgentId == embeddedAgentId));
			CustomerDisplayDeviceHelper.InitDisplayProcessor(CustomerDisplay, InternalRegister);
			LocalDevices.Log.DebugFormat("Internal customer display: {0}", (InternalRegister == null) ? "not found" : ("found for cashRegister: " + InternalRegister));
			LocalDevices.Log.DebugFormat("External Customer display: {0}", (CustomerDisplay == null) ? "not found" : CustomerDisplay.ToString());
			string localLauncherId = ServiceFactory.Instance.Config.CashServerConfig.TerminalId.ToString();
			// The launcher id match ignores case. Single throws if no terminal or more than one
			// terminal matches, which stops the rebuild before printers are handed over.
			LocalDevices.localTerminal = Enumerable.Single<Terminal>(serverEntities.GetAllNotDeleted<Terminal>((Terminal term) => string.Compare(term.LauncherId, localLauncherId, StringComparison.OrdinalIgnoreCase) == 0));
			LocalDevices.Log.DebugFormat("Local terminal id: {0}, name: {1}", LocalDevices.localTerminal.Id, LocalDevices.localTerminal.FriendlyName);
			IEnumerable<Printer> embeddedPrinters = Enumerable.Where<Printer>(serverEntities.GetAllNotDeleted<Printer>((Printer device) => device.AgentId == embeddedAgentId), (Printer device) => device.Driver is PrinterDriver);
			// Cash registers print too when their driver is a PrinterDriver. The exact-type check
			// drops only drivers of type CashServerDriverSub itself; subclasses of it still pass.
			IEnumerable<CashRegister> printerCashRegisters = Enumerable.Where<CashRegister>(serverEntities.GetAllNotDeleted<CashRegister>((CashRegister device) => device.AgentId == embeddedAgentId), (CashRegister device) => device.Driver.GetType() != typeof(CashServerDriverSub) && device.Driver is PrinterDriver);
			List<PrintingAgentDevice> printingDevices = Enumerable.ToList<PrintingAgentDevice>(Enumerable.Concat<PrintingAgentDevice>(Enumerable.Cast<PrintingAgentDevice>(embeddedPrinters), printerCashRegisters));
			foreach (PrintingAgentDevice device2 in printingDevices)
			{
				// Each driver gets its character count before the list is handed to PrintManager.
				LocalDevices.Log.DebugFormat("Printing device: {0}", device2);
				((PrinterDriver)device2.Driver).InitPrintParams(AgentDeviceHelper.GetCashRegisterCharCount(device2));
			}
			// ToDictionary throws if two printing devices share an Id.
			PrintManager.SetNewPrintingDeviceList(printingDevices.ToDictionary((PrintingAgentDevice d) => d.Id, (PrintingAgentDevice d) => d));
			stopwatch.Stop();
			LocalDevices.Log.DebugFormat("Local devices inited at {0} ms", stopwatch.ElapsedMilliseconds);
		}

		/// <summary>
		/// True only when all of these hold: the point of sale is in some group, its register has
		/// the given id, and that register is local. The group must also have no fiscal override
		/// (UNSPECIFIED), or the point of sale must be flagged IsDefault. Example: in a group with
		/// an ORDER_TYPE override and two local points of sale, only the one with IsDefault
		/// qualifies.
		/// </summary>
		private static bool IsDefaultPointOfSale(IPointOfSale pointOfSale, Guid cashRegisterId)
		{
			Group @group = Enumerable.FirstOrDefault<Group>(ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Group>((Group g) => Enumerable.Contains<IPointOfSale>(g.PointsOfSale, pointOfSale)));
			if (@group == null)
			{
				return false;
			}
			if (pointOfSale.CashRegister == null)
			{
				return false;
			}
			bool flag = pointOfSale.CashRegister.Id == cashRegisterId && LocalDevices.IsLocalPointOfSale(pointOfSale);
			bool flag2 = @group.AllowFiscalGroupOverride == FiscalGroupOverrideType.UNSPECIFIED || pointOfSale.IsDefault;
			return flag && flag2;
		}

		/// <summary>
		/// A point of sale is local when its register exists, is not deleted and belongs to the
		/// embedded agent.
		/// </summary>
		private static bool IsLocalPointOfSale(IPointOfSale pointOfSale)
		{
			if (pointOfSale == null)
			{
				throw new ArgumentNullException("pointOfSale");
			}
			return pointOfSale.CashRegister != null && !pointOfSale.CashRegister.Deleted && pointOfSale.CashRegister.AgentId == AgentWrapper.EmbeddedAgentId;
		}

		/// <summary>
		/// Rebuilds defaultCashRegister and cashRegisters. Every local register is checked for a
		/// default point of sale. Each match overwrites the previous one, so the last matching
		/// register and its group win.
		/// </summary>
		private static void InitCashRegister()
		{
			IServerEntitiesManager serverEntities = ServiceFactory.Instance.ServerEntities;
			Guid embeddedAgentId = AgentWrapper.EmbeddedAgentId;
			if (LocalDevices.cashRegisters == null)
			{
				LocalDevices.cashRegisters = new List<ICashRegister>();
			}
			LocalDevices.cashRegisters.Clear();
			IReadOnlyList<CashRegister> allNotDeleted = serverEntities.GetAllNotDeleted<CashRegister>((CashRegister device) => device.AgentId == embeddedAgentId);
			IGroup defaultGroup = null;
			LocalDevices.defaultCashRegister = null;
			IEnumerable<PointOfSale> allPos = serverEntities.GetAllNotDeleted<PointOfSale>();
			foreach (CashRegister cashRegister in allNotDeleted)
			{
				Guid cashRegisterId = cashRegister.Id;
				PointOfSale localPointOfSale = Enumerable.FirstOrDefault<PointOfSale>(allPos, (PointOfSale pointOfSale) => LocalDevices.IsDefaultPointOfSale(pointOfSale, cashRegisterId));
				if (localPointOfSale != null)
				{
					defaultGroup = Enumerable.FirstOrDefault<Group>(serverEntities.GetAllNotDeleted<Group>((Group g) => Enumerable.Contains<IPointOfSale>(g.PointsOfSale, localPointOfSale)));
					// The register is looked up again by id among non-deleted registers, and the
					// result is stored as the default.
					LocalDevices.defaultCashRegister = Enumerable.FirstOrDefault<CashRegister>(serverEntities.GetAllNotDeleted<CashRegister>((CashRegister cr) => cr.Id == cashRegisterId));
				}
			}
			LocalDevices.Log.DebugFormat("Default CashRegister: {0}", (LocalDevices.defaultCashRegister == null) ? "NULL" : LocalDevices.DefaultCashRegister.ToString());
			if (LocalDevices.defaultCashRegister == null)
			{
				return;
			}
			// Goes through the property, which takes SyncObj again. That is allowed because the
			// caller already holds it on this thread. The default register is always first in the
			// list.
			LocalDevices.CashRegisters.Add(LocalDevices.defaultCashRegister);
			// Without a fiscal override, the list holds only the default register.
			if (defaultGroup == null || defaultGroup.AllowFiscalGroupOverride == FiscalGroupOverrideType.UNSPECIFIED)
			{
				return;
			}
			List<ICashRegister> lastCashRegisters = new List<ICashRegister>();
			// Example: an ORDER_TYPE map of {A:[p1,p2], B:[p1]} flattens to p1, p2 after Distinct.
			// Only the local ones whose register is not already in the list are added. Null lists
			// inside the map count as empty.
			if (defaultGroup.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && defaultGroup.FiscalGroupOverrideByOrderType.Any<KeyValuePair<IOrderType, List<IPointOfSale>>>())
			{
				lastCashRegisters.AddRange(CashRegisterFilter(defaultGroup.FiscalGroupOverrideByOrderType.Values.SelectMany((List<IPointOfSale> pos) => pos ?? Enumerable.Empty<IPointOfSale>())));
			}
			else if (defaultGroup.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE && defaultGroup.FiscalGroupOverrideByCookingPlaceType.Any<KeyValuePair<ICookingPlaceType, List<IPointOfSale>>>())
			{
				lastCashRegisters.AddRange(CashRegisterFilter(defaultGroup.FiscalGroupOverrideByCookingPlaceType.Values.SelectMany((List<IPointOfSale> pos) => pos ?? Enumerable.Empty<IPointOfSale>())));
			}

			// Lazy, so the Contains check runs while AddRange enumerates. At that point the list
			// holds only the default register.
			IEnumerable<ICashRegister> CashRegisterFilter(IEnumerable<IPointOfSale> pointsOfSale)
			{
				return pointsOfSale.Distinct<IPointOfSale>().Where<IPointOfSale>(LocalDevices.IsLocalPointOfSale).Select((IPointOfSale pointOfSale) => pointOfSale.CashRegister).Where((ICashRegister additionalCashRegister) => additionalCashRegister != null && !LocalDevices.CashRegisters.Contains(additionalCashRegister));
			}

			foreach (ICashRegister additionalCashRegister in lastCashRegisters)
			{
				LocalDevices.Log.DebugFormat("Additional CashRegister: {0}", additionalCashRegister);
				LocalDevices.CashRegisters.Add(additionalCashRegister);
			}
		}

		/// <summary>
		/// Locks the UI on the UI dispatcher, but only when the server is running and setup status
		/// is something other than NotSet.
		/// </summary>
		private static void CheckGroup()
		{
			if (ServiceFactory.Instance.CashServer.ServerState == ServerState.Running && ServiceFactory.Instance.Diagnostics.GetSetupStatus() != CashServerSetupStatus.NotSet)
			{
				UiDispatcher.Execute(delegate()
				{
					Events.OnLockUI(null);
				});
			}
		}

		private static readonly LogWrapper logWrapper = new LogWrapper(typeof(LocalDevices));

		private static readonly object SyncObj = new object();

		/// <summary>
		/// Set by the change handlers and cleared by OnUpdateFinished, without taking SyncObj.
		/// </summary>
		private static bool needReloadDevices;

		private static ICashRegister defaultCashRegister;

		private static List<ICashRegister> cashRegisters;

		private static IScaleDevice scale;

		private static Terminal localTerminal;
	}
}
