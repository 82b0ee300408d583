/*
 * Maps nine remote ComboService operations onto IComboService: delete, restore and save-or-update
 * for combos, combo categories and pick list labels. The constructor creates one
 * RemoteMethodCaller per operation and records the name and type of each parameter. The methods
 * then reuse these readonly fields, passing arguments in registration order. None of the
 * operations returns a value: the call-object and Task forms are typed as object, and the callback
 * form uses the non-generic CallAsync with a plain Action.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Nito.AsyncEx;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.RequestHandling;
using Brarovo.Framework;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3 {
	internal class ComboService : IComboService {
		/// <summary>
		/// There are nine callers, one per remote operation; each is built once in the constructor
		/// and shared by the three overloads of its operation.
		/// </summary>
		private readonly RemoteMethodCaller deleteComboCaller;
		private readonly RemoteMethodCaller deleteComboCategoryCaller;
		private readonly RemoteMethodCaller deletePickListLabelCaller;
		private readonly RemoteMethodCaller restoreComboCaller;
		private readonly RemoteMethodCaller restoreComboCategoryCaller;
		private readonly RemoteMethodCaller restorePickListLabelCaller;
		private readonly RemoteMethodCaller saveOrUpdateComboCaller;
		private readonly RemoteMethodCaller saveOrUpdateComboCategoryCaller;
		private readonly RemoteMethodCaller saveOrUpdatePickListLabelCaller;

		/// <summary>
		/// Each new RemoteMethodCaller is followed by one AddArg per parameter it expects. Every
		/// operation with a single AddArg is called below with a one-element array.
		/// </summary>
		internal ComboService() {
			deleteComboCaller = new RemoteMethodCaller("ComboService", "deleteCombo");
			// The delete and restore callers take the entity itself, typed as Combo, ComboCategory
			// or PickListLabel, while the save-or-update callers below register the same entities
			// wrapped in ByValue.
			deleteComboCaller.AddArg("combo", typeof(Combo));
			
			deleteComboCategoryCaller = new RemoteMethodCaller("ComboService", "deleteComboCategory");
			deleteComboCategoryCaller.AddArg("category", typeof(ComboCategory));
			
			deletePickListLabelCaller = new RemoteMethodCaller("ComboService", "deletePickListLabel");
			deletePickListLabelCaller.AddArg("label", typeof(PickListLabel));
			
			// The restore callers mirror the delete callers with the same parameter names and
			// types; only the remote method name differs.
			restoreComboCaller = new RemoteMethodCaller("ComboService", "restoreCombo");
			restoreComboCaller.AddArg("combo", typeof(Combo));
			
			restoreComboCategoryCaller = new RemoteMethodCaller("ComboService", "restoreComboCategory");
			restoreComboCategoryCaller.AddArg("category", typeof(ComboCategory));
			
			restorePickListLabelCaller = new RemoteMethodCaller("ComboService", "restorePickListLabel");
			restorePickListLabelCaller.AddArg("label", typeof(PickListLabel));
			
			saveOrUpdateComboCaller = new RemoteMethodCaller("ComboService", "saveOrUpdateCombo");
			// saveOrUpdateCombo is the only operation here with two parameters: a ByValue<Combo>
			// followed by a list of ByValue<ComboGroup>.
			saveOrUpdateComboCaller.AddArg("combo", typeof(ByValue<Combo>));
			saveOrUpdateComboCaller.AddArg("comboGroups", typeof(List<ByValue<ComboGroup>>));
			
			saveOrUpdateComboCategoryCaller = new RemoteMethodCaller("ComboService", "saveOrUpdateComboCategory");
			// Category and label save-or-update each take a single ByValue-wrapped argument.
			saveOrUpdateComboCategoryCaller.AddArg("category", typeof(ByValue<ComboCategory>));
			
			saveOrUpdatePickListLabelCaller = new RemoteMethodCaller("ComboService", "saveOrUpdatePickListLabel");
			saveOrUpdatePickListLabelCaller.AddArg("label", typeof(ByValue<PickListLabel>));
		}

		#region IComboService implementation

		/// <summary>
		/// Returns the call object built from a one-element array; its type argument is object,
		/// matching the Task&lt;object&gt; overload of the same operation.
		/// </summary>
		public IServiceMethodCall<object> DeleteCombo(Combo combo) {
			return deleteComboCaller.CreateCall<object>(new object[] { combo });
		}

		public IServiceMethodCall<object> DeleteComboCategory(ComboCategory category) {
			return deleteComboCategoryCaller.CreateCall<object>(new object[] { category });
		}

		public IServiceMethodCall<object> DeletePickListLabel(PickListLabel label) {
			return deletePickListLabelCaller.CreateCall<object>(new object[] { label });
		}

		public IServiceMethodCall<object> RestoreCombo(Combo combo) {
			return restoreComboCaller.CreateCall<object>(new object[] { combo });
		}

		public IServiceMethodCall<object> RestoreComboCategory(ComboCategory category) {
			return restoreComboCategoryCaller.CreateCall<object>(new object[] { category });
		}

		public IServiceMethodCall<object> RestorePickListLabel(PickListLabel label) {
			return restorePickListLabelCaller.CreateCall<object>(new object[] { label });
		}

		/// <summary>
		/// The array follows the AddArg order, combo first, then comboGroups.
		/// </summary>
		public IServiceMethodCall<object> SaveOrUpdateCombo(ByValue<Combo> combo, List<ByValue<ComboGroup>> comboGroups) {
			return saveOrUpdateComboCaller.CreateCall<object>(new object[] { combo, comboGroups });
		}

		public IServiceMethodCall<object> SaveOrUpdateComboCategory(ByValue<ComboCategory> category) {
			return saveOrUpdateComboCategoryCaller.CreateCall<object>(new object[] { category });
		}

		public IServiceMethodCall<object> SaveOrUpdatePickListLabel(ByValue<PickListLabel> label) {
			return saveOrUpdatePickListLabelCaller.CreateCall<object>(new object[] { label });
		}

		/// <summary>
		/// The non-generic CallAsync takes a plain Action, so the result callback gets no argument;
		/// it is passed before errorHandler, the reverse of this method's parameter order.
		/// </summary>
		public void DeleteCombo(Combo combo, AsyncErrorHandler errorHandler, Action resultHandler) {
			deleteComboCaller.CallAsync(new object[] {  combo, }, resultHandler, errorHandler);
		}

		public void DeleteComboCategory(ComboCategory category, AsyncErrorHandler errorHandler, Action resultHandler) {
			deleteComboCategoryCaller.CallAsync(new object[] {  category, }, resultHandler, errorHandler);
		}

		public void DeletePickListLabel(PickListLabel label, AsyncErrorHandler errorHandler, Action resultHandler) {
			deletePickListLabelCaller.CallAsync(new object[] {  label, }, resultHandler, errorHandler);
		}

		public void RestoreCombo(Combo combo, AsyncErrorHandler errorHandler, Action resultHandler) {
			restoreComboCaller.CallAsync(new object[] {  combo, }, resultHandler, errorHandler);
		}

		public void RestoreComboCategory(ComboCategory category, AsyncErrorHandler errorHandler, Action resultHandler) {
			restoreComboCategoryCaller.CallAsync(new object[] {  category, }, resultHandler, errorHandler);
		}

		public void RestorePickListLabel(PickListLabel label, AsyncErrorHandler errorHandler, Action resultHandler) {
			restorePickListLabelCaller.CallAsync(new object[] {  label, }, resultHandler, errorHandler);
		}

		public void SaveOrUpdateCombo(ByValue<Combo> combo, List<ByValue<ComboGroup>> comboGroups, AsyncErrorHandler errorHandler, Action resultHandler) {
			// The trailing comma leaves the array at two elements, combo then comboGroups, which
			// is the same pair the CreateCall and Task overloads send.
			saveOrUpdateComboCaller.CallAsync(new object[] {  combo,   comboGroups, }, resultHandler, errorHandler);
		}

		public void SaveOrUpdateComboCategory(ByValue<ComboCategory> category, AsyncErrorHandler errorHandler, Action resultHandler) {
			saveOrUpdateComboCategoryCaller.CallAsync(new object[] {  category, }, resultHandler, errorHandler);
		}

		public void SaveOrUpdatePickListLabel(ByValue<PickListLabel> label, AsyncErrorHandler errorHandler, Action resultHandler) {
			saveOrUpdatePickListLabelCaller.CallAsync(new object[] {  label, }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The Task overloads return Task&lt;object&gt; for operations with no result;
		/// requestTimeout defaults to null and, like asyncState, is forwarded unchanged.
		/// </summary>
		public Task<object> DeleteCombo(Combo combo, object asyncState, TimeSpan? requestTimeout = null) {
			return deleteComboCaller.Call<object>(new object[] { combo }, asyncState, requestTimeout);
		}

		public Task<object> DeleteComboCategory(ComboCategory category, object asyncState, TimeSpan? requestTimeout = null) {
			return deleteComboCategoryCaller.Call<object>(new object[] { category }, asyncState, requestTimeout);
		}

		public Task<object> DeletePickListLabel(PickListLabel label, object asyncState, TimeSpan? requestTimeout = null) {
			return deletePickListLabelCaller.Call<object>(new object[] { label }, asyncState, requestTimeout);
		}

		/// <summary>
		/// RestoreCombo sends the combo unwrapped, as DeleteCombo does, while SaveOrUpdateCombo
		/// needs it wrapped in ByValue.
		/// </summary>
		public Task<object> RestoreCombo(Combo combo, object asyncState, TimeSpan? requestTimeout = null) {
			return restoreComboCaller.Call<object>(new object[] { combo }, asyncState, requestTimeout);
		}

		public Task<object> RestoreComboCategory(ComboCategory category, object asyncState, TimeSpan? requestTimeout = null) {
			return restoreComboCategoryCaller.Call<object>(new object[] { category }, asyncState, requestTimeout);
		}

		public Task<object> RestorePickListLabel(PickListLabel label, object asyncState, TimeSpan? requestTimeout = null) {
			return restorePickListLabelCaller.Call<object>(new object[] { label }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Sends the same two-element array, in the same order, as the other SaveOrUpdateCombo
		/// overloads.
		/// </summary>
		public Task<object> SaveOrUpdateCombo(ByValue<Combo> combo, List<ByValue<ComboGroup>> comboGroups, object asyncState, TimeSpan? requestTimeout = null) {
			return saveOrUpdateComboCaller.Call<object>(new object[] { combo, comboGroups }, asyncState, requestTimeout);
		}

		public Task<object> SaveOrUpdateComboCategory(ByValue<ComboCategory> category, object asyncState, TimeSpan? requestTimeout = null) {
			return saveOrUpdateComboCategoryCaller.Call<object>(new object[] { category }, asyncState, requestTimeout);
		}

		public Task<object> SaveOrUpdatePickListLabel(ByValue<PickListLabel> label, object asyncState, TimeSpan? requestTimeout = null) {
			// This is the last of the nine Task overloads; each one uses the caller field of its
			// own operation and never shares a caller with another operation.
			return saveOrUpdatePickListLabelCaller.Call<object>(new object[] { label }, asyncState, requestTimeout);
		}

		#endregion IComboService implementation
	}
}
