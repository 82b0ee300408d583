/*
 * Records point-of-sale availability changes as timestamped events in entity storage, tagged with
 * the department's CRM id, and reports whether any are pending. A cached flag keeps
 * IsNeedToSendPosEvents from querying storage on every call. Adding or deleting events marks the
 * cache stale, and the next check queries again and clears the mark. Construction starts a
 * background purge of events older than 30 days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using Brarovo.CashServer.Data;
using Brarovo.Common;

namespace Brarovo.CashServer.Services.BraratroCard51.Monitoring
{
	internal sealed class BraratroCardMonitoringService : ServiceBase, IBraratroCardMonitoringService
	{
		private bool LastAnyPosAvailabilityChangedEvent;

		/// <summary>
		/// Starts true so that the first check always reads from storage.
		/// </summary>
		private bool IsNeedToCheckAnyPosAvailabilityChangedEvent = true;

		private const int DefaultLimitInDays = 30;

		private string CrmId => ServiceFactory.Instance.Config.RestarauntDepartment.CrmId;

		private static EntitiesStorage Storage => ((EntitiesManager)Services.EntitiesManager).Storage;

		private readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(BraratroCardMonitoringService));

		public BraratroCardMonitoringService(IServiceProvider serviceProvider) : base(serviceProvider, null)
		{
			// The purge is not awaited, so the constructor returns at once and old events may
			// still exist briefly. A failed purge is only logged.
			DeleteOldEvents(DefaultLimitInDays);
		}

		public void AddPosAvailabilityChanged(bool changedTo)
		{
			log.Debug($"Calling {typeof(BraratroCardMonitoringService)} : {nameof(AddPosAvailabilityChanged)}. Actual isPosAvailable - {changedTo}.");
			Storage.AddPosAvailabilityChangedEvent(new PosAvailabilityChangedEvent(DateTime.Now, CrmId, changedTo));
			// A new event makes the cached answer out of date, so the next check must query
			// storage.
			IsNeedToCheckAnyPosAvailabilityChangedEvent = true;
		}

		public IReadOnlyList<PosAvailabilityChangedEvent> GetPosAvailabilityChangedEvents(int count)
		{
			return Storage.GetPosAvailabilityChangedEvents(count);
		}

		public void DeletePosAvailabilityChangedEvents(IReadOnlyCollection<int> posAvailabilityChangedEventIds)
		{
			log.Debug($"Deleting {posAvailabilityChangedEventIds.Count} {typeof(PosAvailabilityChangedEvent)}");
			Storage.DeletePosAvailabilityChangedEvent(posAvailabilityChangedEventIds);
			// After deleting, the queue may now be empty, so the cached answer is marked for a
			// fresh check.
			IsNeedToCheckAnyPosAvailabilityChangedEvent = true;
		}

		public bool IsNeedToSendPosEvents()
		{
			if (!IsNeedToCheckAnyPosAvailabilityChangedEvent)
				return LastAnyPosAvailabilityChangedEvent;
			LastAnyPosAvailabilityChangedEvent = Storage.IsAnyPosAvailabilityChangedEvent();
			IsNeedToCheckAnyPosAvailabilityChangedEvent = false;
			log.Debug($"Is there any availability changed event: {LastAnyPosAvailabilityChangedEvent}");
			return LastAnyPosAvailabilityChangedEvent;
		}

		private void DeleteOldEvents(int daysOffset)
		{
			Task.Run(() =>
			{
				using (var dataContext = Storage.GetEntitiesDataContext(AccessMode.ReadWrite))
				{
					// The delete runs as one set-based statement in the database and does not load
					// the events first.
					dataContext.PosAvailabilityChangedEvents.Where(e => e.DateTime < DateTime.Now.SubstractDays(daysOffset)).Delete();
				}
			}).ContinueWith(t =>
			{
				if (t.IsFaulted)
					Log.Error($"{nameof(DeleteOldEvents)} : {t.Exception}");
			});
		}

	}
}
