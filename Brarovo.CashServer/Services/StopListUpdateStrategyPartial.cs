/*
 * Applies an incremental stop-list update: only stored balances whose ids are listed as deleted
 * are marked deleted, and snapshot items not yet stored are added when they belong to this
 * terminal's group. Stored balances named in neither list stay untouched. Returns true if anything
 * was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services {
	
	
	internal class StopListUpdateStrategyPartial : IStopListUpdateStrategy {
		private IServiceFactory serviceFactory;
		private IStopListCommonService stopListCommonService;
		
		public StopListUpdateStrategyPartial(IServiceFactory serviceFactory, IStopListCommonService stopListCommonService) {
			this.serviceFactory = serviceFactory;
			this.stopListCommonService = stopListCommonService;
		}
		
		
		public bool Execute(StopListUpdateDto stopListUpdateDto) {
			var removedBalances = new List<IFrontBalance>();
			var existingIds = new HashSet<Guid>();
			foreach (var existingBalance in serviceFactory.FrontEntities.GetAll<IFrontBalance>(f => !f.Deleted)) {
				if (stopListUpdateDto.DeletedStopListItemIds.Contains(existingBalance.Id)) {
					removedBalances.Add(existingBalance);
				}
				// Every stored id is recorded, including those being deleted, so an item both
				// deleted and current is not re-added in the same run. Example: stored {A,B},
				// deleted {A}, current {A,C} with C in the group deletes A and adds only C.
				existingIds.Add(existingBalance.Id);
			}

			var terminalGroup = stopListCommonService.GetGroup();
			var newBalances = new List<IFrontBalance>();
			foreach (var currentStopListItem in stopListUpdateDto.CurrentStopListItems) {
				if(!existingIds.Contains(currentStopListItem.Id) && terminalGroup?.Id == currentStopListItem.GroupId) {
					newBalances.Add(stopListCommonService.ConvertToFrontBalance(currentStopListItem));
				}
			}

			var result = false;
			if(removedBalances.Count > 0) {
				result = true;
				removedBalances.ForEach(f => f.MarkAsDeleted());
				serviceFactory.FrontEntities.Save(removedBalances);
			}
			if(newBalances.Count > 0) {
				result = true;
				serviceFactory.FrontEntities.Save(newBalances);
			}
			return result;
		}

		public bool IsApplicable(StopListUpdateDto stopListUpdateDto) {
			// Selected exactly when the full strategy is not.
			return !stopListUpdateDto.FullUpdate;
		}
	}
}
