/*
 * Keeps each user's bindings to cash drawer holders in a persisted CashDrawersMapping singleton,
 * and answers which drawers a user may use at a register. Init loads that mapping and must run
 * before any member that reads it. Add and Remove change the mapping under syncObj, save it and
 * raise bound or unbound front events. A register's drawers include those of its virtual cheque
 * printer when fiscal cheque emulation is on. The UseCashDrawersMapping flag is copied from the
 * cafe setup on setup or session changes, but only while no cafe session exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using CafeSetup = Brarovo.CashServer.Data.CafeSetup;
using CashRegister = Brarovo.CashServer.Data.CashRegister;

namespace Brarovo.CashServer.Services
{
	internal sealed class CashDrawersService : ServiceBase, ICashDrawersService, IInitable, IDisposable, IHostedRemoteService, IIpcService
	{
		public CashDrawersService(IEntitiesManager entitiesManager, IConfigService configService, IMainCashService mainCashService, IServiceProvider serviceProvider) : base(serviceProvider, null)
		{
			this.entitiesManager = entitiesManager;
			this.configService = configService;
			this.mainCashService = mainCashService;
			this.syncObj = new object();
		}

		/// <summary>
		/// Loads the shared mapping and listens for session and setup changes so the mapping flag
		/// follows the cafe setup. Only the main cash syncs the flag at once; other instances
		/// change it only when a change event arrives.
		/// </summary>
		public void Init()
		{
			lock (this.syncObj)
			{
				this.cashDrawersMapping = this.entitiesManager.FrontEntities.GetSingleton<CashDrawersMapping>();
				this.entitiesManager.FrontEntities.AddListener<CafeSession>(delegate(EntityChangedEventArgs<CafeSession> _)
				{
					this.UpdateUseCashDrawersMapping();
				});
				this.entitiesManager.ServerEntities.AddListener<CafeSetup>(delegate(EntityChangedEventArgs<CafeSetup> _)
				{
					this.UpdateUseCashDrawersMapping();
				});
			}
			if (this.mainCashService.IsMainCash)
			{
				this.UpdateUseCashDrawersMapping();
			}
		}

		/// <summary>
		/// A second call returns at once. Afterwards the mapping field is null, and
		/// UpdateUseCashDrawersMapping ignores later change events through the disposed flag.
		/// </summary>
		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			lock (this.syncObj)
			{
				this.entitiesManager.FrontEntities.RemoveListener<CafeSession>(delegate(EntityChangedEventArgs<CafeSession> _)
				{
					this.UpdateUseCashDrawersMapping();
				});
				this.entitiesManager.ServerEntities.RemoveListener<CafeSetup>(delegate(EntityChangedEventArgs<CafeSetup> _)
				{
					this.UpdateUseCashDrawersMapping();
				});
				this.cashDrawersMapping = null;
				this.disposed = true;
			}
		}

		/// <summary>
		/// Reads the loaded mapping, so it needs Init to have run and cannot be used once Dispose
		/// has cleared the field.
		/// </summary>
		public bool UseCashDrawersMapping
		{
			get
			{
				return this.cashDrawersMapping.UseCashDrawersMapping;
			}
		}

		/// <summary>
		/// Searches only the register's own holders, not the printer's, and skips holders with no
		/// drawer or a deleted one. Example: ranks 1 and 2 where rank 1's drawer is deleted give
		/// the rank 2 drawer. Returns null when none qualify.
		/// </summary>
		public ICashDrawer GetFirstExternalCashDrawer(ICashRegister cashRegister)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			ICashDrawerHolder cashDrawerHolder = cashRegister.CashDrawers.OrderBy((ICashDrawerHolder e) => e.Rank).FirstOrDefault((ICashDrawerHolder e) => e.CashDrawer != null && !e.CashDrawer.Deleted);
			if (cashDrawerHolder == null)
			{
				return null;
			}
			return cashDrawerHolder.CashDrawer;
		}

		/// <summary>
		/// Inverts the user-to-holders mapping. For example, U1 bound to H1 and H2 and U2 bound to
		/// H1 give H1 with U1 and U2, and H2 with U1. Holders with no bound user are absent.
		/// </summary>
		public IDictionary<ICashDrawerHolder, IList<IUser>> GetCashDrawersWithUsers()
		{
			Dictionary<ICashDrawerHolder, IList<IUser>> dictionary = new Dictionary<ICashDrawerHolder, IList<IUser>>();
			foreach (KeyValuePair<IUser, List<ICashDrawerHolder>> keyValuePair in this.cashDrawersMapping.UsersWithCashDrawers)
			{
				foreach (ICashDrawerHolder key in keyValuePair.Value)
				{
					IList<IUser> list;
					if (dictionary.TryGetValue(key, out list))
					{
						list.Add(keyValuePair.Key);
					}
					else
					{
						dictionary.Add(key, new List<IUser>
						{
							keyValuePair.Key
						});
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns the lowest-rank holder among those GetLinkedCashDrawers allows, or null when
		/// that list is empty. The user is null-checked there.
		/// </summary>
		public ICashDrawerHolder GetFirstCashDrawer(ICashRegister cashRegister, IUser user)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			return Enumerable.FirstOrDefault<ICashDrawerHolder>(from drawer in this.GetLinkedCashDrawers(cashRegister, user)
			orderby drawer.Rank
			select drawer);
		}

		/// <summary>
		/// Users without CAN_OPEN_DRAWER see only the holders bound to them. Users with it get the
		/// manager view, which falls back to every holder when nothing is bound to them here.
		/// </summary>
		public List<ICashDrawerHolder> GetLinkedCashDrawers(ICashRegister cashRegister, IUser user)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			if (!user.Allowed(new Permission[]
			{
				Permission.CAN_OPEN_DRAWER
			}))
			{
				return this.GetUserCashDrawers(cashRegister, user);
			}
			return this.GetManagerCashDrawers(cashRegister, user);
		}

		public List<ICashDrawerHolder> GetUserCashDrawers(ICashRegister cashRegister, IUser user)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			List<ICashDrawerHolder> list;
			// A missing entry, a null list or an empty list all yield a new empty list rather than
			// null.
			if (!this.cashDrawersMapping.UsersWithCashDrawers.TryGetValue(user, out list) || list == null || list.Count == 0)
			{
				return new List<ICashDrawerHolder>();
			}
			ICashRegister printerAsCashRegister = GetPrinterAsCashRegister(cashRegister);
			// Keeps only bindings on this register or its virtual cheque printer. Example: a user
			// bound on registers A and B who asks at A gets only A's holders.
			return Enumerable.ToList<ICashDrawerHolder>(Enumerable.Where<ICashDrawerHolder>(list, (ICashDrawerHolder holder) => holder.CashRegister.Id == cashRegister.Id || (printerAsCashRegister != null && holder.CashRegister.Id == printerAsCashRegister.Id)));
		}

		private List<ICashDrawerHolder> GetManagerCashDrawers(ICashRegister cashRegister, IUser user)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			List<ICashDrawerHolder> list = this.GetUserCashDrawers(cashRegister, user);
			// A manager with no binding on this register may use all its holders, the printer's
			// included.
			if (list.Count <= 0)
			{
				return Enumerable.ToList<ICashDrawerHolder>(this.GetAllCashDrawerHolders(cashRegister));
			}
			return list;
		}

		public IList<IUser> GetLinkedUsers(ICashDrawerHolder cashDrawerHolder)
		{
			if (cashDrawerHolder == null)
			{
				throw new ArgumentNullException("cashDrawerHolder");
			}
			// Scans every user and tests membership with the holder's own equality. Each user is a
			// dictionary key, so a user appears at most once.
			return Enumerable.ToList<IUser>(Enumerable.Select<KeyValuePair<IUser, List<ICashDrawerHolder>>, IUser>(Enumerable.Where<KeyValuePair<IUser, List<ICashDrawerHolder>>>(this.cashDrawersMapping.UsersWithCashDrawers, (KeyValuePair<IUser, List<ICashDrawerHolder>> kvp) => kvp.Value.Contains(cashDrawerHolder)), (KeyValuePair<IUser, List<ICashDrawerHolder>> kvp) => kvp.Key));
		}

		/// <summary>
		/// Returns false when the cashier, manager or register is not found, or when no matching
		/// holder exists. An unknown cashDrawerId also returns false, while a null cashDrawerId
		/// selects the holder that has no drawer.
		/// </summary>
		public bool Add(Guid cashRegisterId, Guid? cashDrawerId, Guid cashierId, Guid managerId)
		{
			// All four lookups run before the check, so each missing entity is logged, not just
			// the first.
			IUser user = this.GetUser(cashierId);
			IUser manager = this.GetUser(managerId);
			ICashDrawer cashDrawer = (cashDrawerId != null) ? this.GetCashDrawer(cashDrawerId.Value) : null;
			ICashRegister cashRegister = this.GetCashRegister(cashRegisterId);
			if (user == null || manager == null || cashRegister == null || (cashDrawerId != null && cashDrawer == null))
			{
				return false;
			}
			List<ICashDrawerHolder> list;
			// A user may have at most one binding per register. A second binding on the same
			// register throws instead of returning false.
			if (this.cashDrawersMapping.UsersWithCashDrawers.TryGetValue(user, out list) && list.Any((ICashDrawerHolder cashDrawerHolder) => cashDrawerHolder.CashRegister.Id == cashRegisterId))
			{
				throw new InvalidOperationException("User already has binding to the cash drawer of the cash register");
			}
			ICashDrawerHolder drawerHolder = CashDrawersService.GetCashDrawerHolder(cashRegister, cashDrawer);
			if (drawerHolder == null)
			{
				return false;
			}
			bool result;
			lock (this.syncObj)
			{
				List<ICashDrawerHolder> userDrawerHolders;
				if (this.cashDrawersMapping.UsersWithCashDrawers.TryGetValue(user, out userDrawerHolders))
				{
					if (userDrawerHolders.Contains(drawerHolder))
					{
						return true;
					}
					userDrawerHolders.Add(drawerHolder);
				}
				else
				{
					this.cashDrawersMapping.UsersWithCashDrawers.Add(user, new List<ICashDrawerHolder>(1)
					{
						drawerHolder
					});
				}
				// cashDrawerId is logged as is, so the drawerless case logs an empty id.
				this.Log.DebugFormat("Add link cash drawer {0} to user {1}.", new object[]
				{
					cashDrawerId,
					cashierId
				});
				// Saving and raising the event inside the lock keeps another Add or Remove from
				// slipping in between the change and its save.
				this.cashDrawersMapping.Save();
				FrontEventsHelper.FireCashDrawerBound(drawerHolder, user, manager);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Unlike Add, a missing manager does not stop the removal, and the manager is passed to
		/// the unbound event as null. As in Add, an unknown cashDrawerId returns false.
		/// </summary>
		public bool Remove(Guid cashRegisterId, Guid? cashDrawerId, Guid cashierId, Guid managerId)
		{
			IUser user = this.GetUser(cashierId);
			IUser manager = this.GetUser(managerId);
			ICashDrawer cashDrawer = (cashDrawerId != null) ? this.GetCashDrawer(cashDrawerId.Value) : null;
			ICashRegister cashRegister = this.GetCashRegister(cashRegisterId);
			if (user == null || cashRegister == null || (cashDrawerId != null && cashDrawer == null))
			{
				return false;
			}
			ICashDrawerHolder cashDrawerHolder = CashDrawersService.GetCashDrawerHolder(cashRegister, cashDrawer);
			if (cashDrawerHolder == null)
			{
				return false;
			}
			bool result;
			lock (this.syncObj)
			{
				List<ICashDrawerHolder> list;
				// A user with no bindings still gets a log line, a save and the unbound event, and
				// the call returns true.
				if (this.cashDrawersMapping.UsersWithCashDrawers.TryGetValue(user, out list))
				{
					list.Remove(cashDrawerHolder);
					// Drops the user's key once the last binding is gone, so removals leave no
					// empty lists behind.
					if (list.Count == 0)
					{
						this.cashDrawersMapping.UsersWithCashDrawers.Remove(user);
					}
				}
				this.Log.DebugFormat("Remove link cash drawer {0} to user {1}.", new object[]
				{
					cashDrawerId,
					cashierId
				});
				this.cashDrawersMapping.Save();
				FrontEventsHelper.FireCashDrawerUnbound(cashDrawerHolder, user, manager);
				result = true;
			}
			return result;
		}

		public IEnumerable<ICashDrawerHolder> GetAllCashDrawerHolders(ICashRegister cashRegister)
		{
			// Starts with the register's holders and appends printer holders that are not already
			// present. The result is a fresh list.
			List<ICashDrawerHolder> allDrawerHolders = new List<ICashDrawerHolder>(cashRegister.CashDrawers);
			ICashRegister printerAsCashRegister = GetPrinterAsCashRegister(cashRegister);
			if (printerAsCashRegister != null)
			{
				allDrawerHolders.AddRange(Enumerable.Where<ICashDrawerHolder>(printerAsCashRegister.CashDrawers, (ICashDrawerHolder cashDrawerHolder) => !allDrawerHolders.Contains(cashDrawerHolder)));
			}
			return allDrawerHolders;
		}

		private static ICashRegister GetPrinterAsCashRegister(ICashRegister cashRegister)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			// The printer counts only when it is the concrete CashRegister type and the register
			// has fiscal cheque emulation on; otherwise null is returned.
			CashRegister cashRegister2 = cashRegister.VirtualChequePrinter as CashRegister;
			if (cashRegister2 == null)
			{
				return null;
			}
			if (!cashRegister.EmulateFiscalCheques)
			{
				return null;
			}
			return cashRegister2;
		}

		private IUser GetUser(Guid userId)
		{
			// Returns null on a miss after logging a warning; Add and Remove turn that into false.
			IUser user = this.entitiesManager.ServerEntities.TryGet<IUser>(userId);
			if (user == null)
			{
				this.Log.WarnFormat("Cannot add/remove link cash drawer to user, user {0} wasn't found. Probably server synchronization is outdated.", new object[]
				{
					userId
				});
			}
			return user;
		}

		private ICashRegister GetCashRegister(Guid cashRegisterId)
		{
			ICashRegister cashRegister = this.entitiesManager.ServerEntities.TryGet<ICashRegister>(cashRegisterId);
			if (cashRegister == null)
			{
				this.Log.WarnFormat("Cannot add/remove link cash drawer to user, cash register {0} wasn't found. Probably server synchronization is outdated.", new object[]
				{
					cashRegisterId
				});
			}
			return cashRegister;
		}

		private ICashDrawer GetCashDrawer(Guid cashDrawerId)
		{
			ICashDrawer cashDrawer = this.entitiesManager.ServerEntities.TryGet<ICashDrawer>(cashDrawerId);
			if (cashDrawer == null)
			{
				this.Log.WarnFormat("Cannot add/remove link cash drawer to user, cash drawer {0} wasn't found. Probably server synchronization is outdated.", new object[]
				{
					cashDrawerId
				});
			}
			return cashDrawer;
		}

		private static ICashDrawerHolder GetCashDrawerHolder(ICashRegister cashRegister, ICashDrawer cashDrawer)
		{
			// A concrete drawer matches by Id; a null drawer matches the first holder with no
			// drawer. Only the register's own holders are searched, so printer holders cannot be
			// bound or unbound here.
			if (cashDrawer != null)
			{
				return cashRegister.CashDrawers.FirstOrDefault((ICashDrawerHolder drowerHolder) => drowerHolder.CashDrawer != null && drowerHolder.CashDrawer.Id == cashDrawer.Id);
			}
			return cashRegister.CashDrawers.FirstOrDefault((ICashDrawerHolder drowerHolder) => drowerHolder.CashDrawer == null);
		}

		private void UpdateUseCashDrawersMapping()
		{
			lock (this.syncObj)
			{
				// The flag follows the cafe setup only while no cafe session exists, so it does
				// not flip during an open session, and it is saved only on an actual change.
				// Example: setup true, mapping false and zero sessions give true and a save; with
				// one session the mapping stays false.
				if (!this.disposed && this.entitiesManager.FrontEntities.GetAll<CafeSession>().Count == 0 && this.cashDrawersMapping.UseCashDrawersMapping != this.configService.CafeSetup.Instance.UseCashDrawersMapping)
				{
					this.cashDrawersMapping.UseCashDrawersMapping = this.configService.CafeSetup.Instance.UseCashDrawersMapping;
					this.cashDrawersMapping.Save();
				}
			}
		}

		/// <summary>
		/// Both drawer operations check the argument and pass the drawer to the print agent helper,
		/// returning its result unchanged.
		/// </summary>
		public AgentPostResult CheckIsDrawerOpened(ICashDrawer cashDrawer)
		{
			if (cashDrawer == null)
			{
				throw new ArgumentNullException("cashDrawer");
			}
			return Agent.Print.CashDrawerDriverHelper.CheckIsDrawerOpened(cashDrawer);
		}

		public AgentPostResult OpenDrawer(ICashDrawer cashDrawer)
		{
			if (cashDrawer == null)
			{
				throw new ArgumentNullException("cashDrawer");
			}
			return Agent.Print.CashDrawerDriverHelper.OpenDrawer(cashDrawer);
		}

		private IEntitiesManager entitiesManager;

		private IConfigService configService;

		private IMainCashService mainCashService;

		private readonly object syncObj;

		/// <summary>
		/// Null before Init and after Dispose. Changes to it and to its contents happen under
		/// syncObj.
		/// </summary>
		private CashDrawersMapping cashDrawersMapping;

		/// <summary>
		/// Set inside the lock and checked there by UpdateUseCashDrawersMapping, but read without
		/// the lock at the start of Dispose.
		/// </summary>
		private bool disposed;
	}
}
