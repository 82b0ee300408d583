/*
 * Reconciles stored front balances with a full stop-list snapshot: balances absent from the
 * snapshot are marked deleted, and snapshot items not yet stored are added when they belong to
 * this terminal's group. Returns true if anything was saved.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services {
	internal class StopListUpdateStrategyFull : IStopListUpdateStrategy {
		private IServiceFactory serviceFactory;
		private IStopListCommonService stopListCommonService;
		
		public StopListUpdateStrategyFull(IServiceFactory serviceFactory, IStopListCommonService stopListCommonService) {
			this.serviceFactory = serviceFactory;
			this.stopListCommonService = stopListCommonService;
		}
		
		
		public bool Execute(StopListUpdateDto stopListUpdateDto) {
			var result = false;
			// Keyed by Id; ToDictionary throws if two non-deleted balances share an Id.
			var existingBalances = serviceFactory.FrontEntities.GetAll<IFrontBalance>(f => !f.Deleted).ToDictionary(f => f.Id, f => f);
			var terminalGroup = stopListCommonService.GetGroup();
			var newBalances = new List<IFrontBalance>();

			foreach (var currentStopListItem in stopListUpdateDto.CurrentStopListItems) {
				// Removing a matched id leaves only balances absent from the snapshot. Example:
				// stored {A,B}, snapshot {B,C} with C in the group deletes A and adds C.
				if(!existingBalances.Remove(currentStopListItem.Id) && terminalGroup?.Id == currentStopListItem.GroupId) {
					newBalances.Add(stopListCommonService.ConvertToFrontBalance(currentStopListItem));
				}
			}

			if(existingBalances.Count > 0) {
				result = true;
				existingBalances.Values.ForEach(f => f.MarkAsDeleted());
				serviceFactory.FrontEntities.Save(existingBalances.Values);
			}
			if(newBalances.Count > 0) {
				result = true;
				serviceFactory.FrontEntities.Save(newBalances);
			}

			return result;
		}
		
		public bool IsApplicable(StopListUpdateDto stopListUpdateDto) {
			return stopListUpdateDto.FullUpdate;
		}
	}
}
