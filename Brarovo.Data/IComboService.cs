/*
 * Declares maintenance operations for three entity kinds: combos, combo categories and pick-list
 * labels. Each kind gets delete, restore and save-or-update, and each operation exists in
 * IServiceMethodCall, callback and Task forms, all with an Object result. Delete and restore take
 * the entity as is, while save-or-update takes it wrapped in ByValue.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface IComboService
    {
        /// <summary>
        /// Delete and restore are separate methods here, unlike the Boolean-flag style used by the
        /// city and currency services.
        /// </summary>
        IServiceMethodCall<Object> DeleteCombo( Combo combo );
        IServiceMethodCall<Object> DeleteComboCategory( ComboCategory category );
        IServiceMethodCall<Object> DeletePickListLabel( PickListLabel label );
        IServiceMethodCall<Object> RestoreCombo( Combo combo );
        IServiceMethodCall<Object> RestoreComboCategory( ComboCategory category );
        IServiceMethodCall<Object> RestorePickListLabel( PickListLabel label );
        /// <summary>
        /// Saves a combo together with its list of ComboGroup values in one request, each group
        /// wrapped in ByValue like the combo itself; the category and label saves take only the
        /// single entity.
        /// </summary>
        IServiceMethodCall<Object> SaveOrUpdateCombo( Brarovo.Framework.Data.ByValue<Combo> combo, System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<ComboGroup>> comboGroups );
        IServiceMethodCall<Object> SaveOrUpdateComboCategory( Brarovo.Framework.Data.ByValue<ComboCategory> category );
        IServiceMethodCall<Object> SaveOrUpdatePickListLabel( Brarovo.Framework.Data.ByValue<PickListLabel> label );
        void DeleteCombo( Combo combo, AsyncErrorHandler errorHandler, Action resultHandler );
        void DeleteComboCategory( ComboCategory category, AsyncErrorHandler errorHandler, Action resultHandler );
        void DeletePickListLabel( PickListLabel label, AsyncErrorHandler errorHandler, Action resultHandler );
        void RestoreCombo( Combo combo, AsyncErrorHandler errorHandler, Action resultHandler );
        void RestoreComboCategory( ComboCategory category, AsyncErrorHandler errorHandler, Action resultHandler );
        void RestorePickListLabel( PickListLabel label, AsyncErrorHandler errorHandler, Action resultHandler );
        /// <summary>
        /// Callback form of the combo save: resultHandler is a parameterless Action because the
        /// result type is Object, and the groups list sits in the same position as in the other two
        /// forms.
        /// </summary>
        void SaveOrUpdateCombo( Brarovo.Framework.Data.ByValue<Combo> combo, System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<ComboGroup>> comboGroups, AsyncErrorHandler errorHandler, Action resultHandler );
        void SaveOrUpdateComboCategory( Brarovo.Framework.Data.ByValue<ComboCategory> category, AsyncErrorHandler errorHandler, Action resultHandler );
        void SaveOrUpdatePickListLabel( Brarovo.Framework.Data.ByValue<PickListLabel> label, AsyncErrorHandler errorHandler, Action resultHandler );
        Task<Object> DeleteCombo( Combo combo, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> DeleteComboCategory( ComboCategory category, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> DeletePickListLabel( PickListLabel label, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> RestoreCombo( Combo combo, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> RestoreComboCategory( ComboCategory category, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> RestorePickListLabel( PickListLabel label, object asyncState, TimeSpan? requestTimeout = null );
        /// <summary>
        /// Task form: asyncState has no default, so it must be supplied (its type allows null),
        /// while requestTimeout may be omitted and is then null.
        /// </summary>
        Task<Object> SaveOrUpdateCombo( Brarovo.Framework.Data.ByValue<Combo> combo, System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<ComboGroup>> comboGroups, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveOrUpdateComboCategory( Brarovo.Framework.Data.ByValue<ComboCategory> category, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveOrUpdatePickListLabel( Brarovo.Framework.Data.ByValue<PickListLabel> label, object asyncState, TimeSpan? requestTimeout = null );
    }
}
