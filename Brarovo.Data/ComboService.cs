/*
 * Exposes the remote "combo" service's operations through IComboService: deleting, restoring, and
 * saving or updating combos, combo categories and pick-list labels. The constructor creates one
 * RemoteMethodCaller per operation and registers its argument names and types. Each public method
 * packs its parameters into an object array in that registered order. Every operation comes in
 * three forms: an IServiceMethodCall<object> from CreateCall, a callback form via CallAsync, and a
 * Task<object> form via Call that takes caller state and an optional timeout. No operation
 * declares a typed result.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using NodaTime;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.Data {
  using System.Threading.Tasks;

  internal class ComboService: IComboService {

    /// <summary>
    /// Delete and restore callers take the entity itself, while the save-or-update callers take
    /// ByValue wrappers, as registered in the constructor.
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
    /// Each caller is created once here and reused by all three overloads of its operation. The
    /// class keeps no fields besides these readonly callers.
    /// </summary>
    internal ComboService() {
      this.deleteComboCaller = new RemoteMethodCaller("combo", "deleteCombo");
      this.deleteComboCaller.AddArg("combo", typeof(Combo));
      this.deleteComboCategoryCaller = new RemoteMethodCaller("combo", "deleteComboCategory");
      this.deleteComboCategoryCaller.AddArg("category", typeof(ComboCategory));
      this.deletePickListLabelCaller = new RemoteMethodCaller("combo", "deletePickListLabel");
      this.deletePickListLabelCaller.AddArg("label", typeof(PickListLabel));
      this.restoreComboCaller = new RemoteMethodCaller("combo", "restoreCombo");
      this.restoreComboCaller.AddArg("combo", typeof(Combo));
      this.restoreComboCategoryCaller = new RemoteMethodCaller("combo", "restoreComboCategory");
      this.restoreComboCategoryCaller.AddArg("category", typeof(ComboCategory));
      this.restorePickListLabelCaller = new RemoteMethodCaller("combo", "restorePickListLabel");
      this.restorePickListLabelCaller.AddArg("label", typeof(PickListLabel));
      this.saveOrUpdateComboCaller = new RemoteMethodCaller("combo", "saveOrUpdateCombo");
      // saveOrUpdateCombo is the only operation here with two arguments. The group list goes in
      // the same call as the combo, and each element is itself a ByValue<ComboGroup>.
      this.saveOrUpdateComboCaller.AddArg("combo", typeof(ByValue<Combo>));
      this.saveOrUpdateComboCaller.AddArg("comboGroups", typeof(List<ByValue<ComboGroup>>));
      this.saveOrUpdateComboCategoryCaller = new RemoteMethodCaller("combo", "saveOrUpdateComboCategory");
      this.saveOrUpdateComboCategoryCaller.AddArg("category", typeof(ByValue<ComboCategory>));
      this.saveOrUpdatePickListLabelCaller = new RemoteMethodCaller("combo", "saveOrUpdatePickListLabel");
      this.saveOrUpdatePickListLabelCaller.AddArg("label", typeof(ByValue<PickListLabel>));
    }

    /// <summary>
    /// The result type is object because these operations return nothing typed. The CreateCall form
    /// passes no callbacks or timeout and just returns the call object built from the array.
    /// </summary>
    public IServiceMethodCall<object> DeleteCombo(Combo combo) {
      return this.deleteComboCaller.CreateCall<object>(new object[] { combo });
    }

    public IServiceMethodCall<object> DeleteComboCategory(ComboCategory category) {
      return this.deleteComboCategoryCaller.CreateCall<object>(new object[] { category });
    }

    public IServiceMethodCall<object> DeletePickListLabel(PickListLabel label) {
      return this.deletePickListLabelCaller.CreateCall<object>(new object[] { label });
    }

    /// <summary>
    /// Restore mirrors delete: it takes the same single entity argument but uses a separate remote
    /// method name.
    /// </summary>
    public IServiceMethodCall<object> RestoreCombo(Combo combo) {
      return this.restoreComboCaller.CreateCall<object>(new object[] { combo });
    }

    public IServiceMethodCall<object> RestoreComboCategory(ComboCategory category) {
      return this.restoreComboCategoryCaller.CreateCall<object>(new object[] { category });
    }

    public IServiceMethodCall<object> RestorePickListLabel(PickListLabel label) {
      return this.restorePickListLabelCaller.CreateCall<object>(new object[] { label });
    }

    /// <summary>
    /// The array lists combo before comboGroups to match the AddArg order. Swapping them would pair
    /// each value with the other argument's name and type.
    /// </summary>
    public IServiceMethodCall<object> SaveOrUpdateCombo(ByValue<Combo> combo, List<ByValue<ComboGroup>> comboGroups) {
      return this.saveOrUpdateComboCaller.CreateCall<object>(new object[] { combo, comboGroups });
    }

    /// <summary>
    /// Category and label saves take one ByValue argument each, so their arrays have exactly one
    /// element.
    /// </summary>
    public IServiceMethodCall<object> SaveOrUpdateComboCategory(ByValue<ComboCategory> category) {
      return this.saveOrUpdateComboCategoryCaller.CreateCall<object>(new object[] { category });
    }

    public IServiceMethodCall<object> SaveOrUpdatePickListLabel(ByValue<PickListLabel> label) {
      return this.saveOrUpdatePickListLabelCaller.CreateCall<object>(new object[] { label });
    }

    /// <summary>
    /// The callback forms use the non-generic CallAsync with a plain Action, so resultHandler gets
    /// no value. errorHandler comes first in the signature but second in the CallAsync call.
    /// </summary>
    public void DeleteCombo(Combo combo, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteComboCaller.CallAsync(new object[] { combo }, resultHandler, errorHandler);
    }

    public void DeleteComboCategory(ComboCategory category, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteComboCategoryCaller.CallAsync(new object[] { category }, resultHandler, errorHandler);
    }

    public void DeletePickListLabel(PickListLabel label, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deletePickListLabelCaller.CallAsync(new object[] { label }, resultHandler, errorHandler);
    }

    public void RestoreCombo(Combo combo, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.restoreComboCaller.CallAsync(new object[] { combo }, resultHandler, errorHandler);
    }

    public void RestoreComboCategory(ComboCategory category, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.restoreComboCategoryCaller.CallAsync(new object[] { category }, resultHandler, errorHandler);
    }

    public void RestorePickListLabel(PickListLabel label, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.restorePickListLabelCaller.CallAsync(new object[] { label }, resultHandler, errorHandler);
    }

    /// <summary>
    /// This uses the same two-element array as the CreateCall and Task forms of this operation, and
    /// all three must stay in step with the constructor.
    /// </summary>
    public void SaveOrUpdateCombo(ByValue<Combo> combo, List<ByValue<ComboGroup>> comboGroups, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveOrUpdateComboCaller.CallAsync(new object[] { combo, comboGroups }, resultHandler, errorHandler);
    }

    public void SaveOrUpdateComboCategory(ByValue<ComboCategory> category, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveOrUpdateComboCategoryCaller.CallAsync(new object[] { category }, resultHandler, errorHandler);
    }

    public void SaveOrUpdatePickListLabel(ByValue<PickListLabel> label, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveOrUpdatePickListLabelCaller.CallAsync(new object[] { label }, resultHandler, errorHandler);
    }

    /// <summary>
    /// The Task forms are typed Task&lt;object&gt; even for deletes. asyncState and requestTimeout
    /// are forwarded unchanged, and RemoteMethodCaller interprets a null timeout.
    /// </summary>
    public Task<object> DeleteCombo(Combo combo, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.deleteComboCaller.Call<object>(new object[] { combo }, asyncState, requestTimeout);
    }

    public Task<object> DeleteComboCategory(ComboCategory category, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.deleteComboCategoryCaller.Call<object>(new object[] { category }, asyncState, requestTimeout);
    }

    public Task<object> DeletePickListLabel(PickListLabel label, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.deletePickListLabelCaller.Call<object>(new object[] { label }, asyncState, requestTimeout);
    }

    public Task<object> RestoreCombo(Combo combo, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.restoreComboCaller.Call<object>(new object[] { combo }, asyncState, requestTimeout);
    }

    public Task<object> RestoreComboCategory(ComboCategory category, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.restoreComboCategoryCaller.Call<object>(new object[] { category }, asyncState, requestTimeout);
    }

    public Task<object> RestorePickListLabel(PickListLabel label, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.restorePickListLabelCaller.Call<object>(new object[] { label }, asyncState, requestTimeout);
    }

    /// <summary>
    /// The array carries only the registered arguments. asyncState and requestTimeout go to Call as
    /// separate parameters, not as AddArg entries.
    /// </summary>
    public Task<object> SaveOrUpdateCombo(ByValue<Combo> combo, List<ByValue<ComboGroup>> comboGroups, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.saveOrUpdateComboCaller.Call<object>(new object[] { combo, comboGroups }, asyncState, requestTimeout);
    }

    public Task<object> SaveOrUpdateComboCategory(ByValue<ComboCategory> category, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.saveOrUpdateComboCategoryCaller.Call<object>(new object[] { category }, asyncState, requestTimeout);
    }

    /// <summary>
    /// Like the other Task forms, it returns Call's Task directly without awaiting or wrapping it.
    /// </summary>
    public Task<object> SaveOrUpdatePickListLabel(ByValue<PickListLabel> label, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.saveOrUpdatePickListLabelCaller.Call<object>(new object[] { label }, asyncState, requestTimeout);
    }
  }
}
