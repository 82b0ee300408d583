/*
 * Declares the client contract for a settings service that covers groups, restaurant sections,
 * server properties, images and delivery-related configuration. Each operation is declared three
 * times with the same leading parameters: once returning an IServiceMethodCall<T>, once taking an
 * AsyncErrorHandler and a result callback, and once returning a Task<T> with an async state object
 * and an optional request timeout. Operations without a meaningful result use object as T in the
 * first and third forms and a parameterless Action in the callback form. Adding or changing an
 * operation means editing all three declarations, because every implementer must supply each
 * overload.
 */
using System.Threading.Tasks;
using Brarovo.Framework;
using Brarovo.Framework.Commands;
using Brarovo.Framework.Data;
using Brarovo.Framework.Tasks;
using Brarovo.Framework.Wcf.Client;

namespace Brarovo.Data
{
    /// <summary>
    /// Сервис для сохранения "классических" настроек системы
    /// </summary>
    public interface IBrarovoSetupService
    {
        #region Service method calls

        /// <summary>
        /// Returns a bool. The new group is passed wrapped in ByValue, whereas DeleteGroup and
        /// RestoreGroup take a bare Group.
        /// </summary>
        IServiceMethodCall<bool> AddGroup(ByValue<Group> group);

        /// <summary>
        /// groupId is a Guid?, so the signature allows a section to be submitted with a null group
        /// id. The section itself travels wrapped in ByValue, like the group in AddGroup.
        /// </summary>
        IServiceMethodCall<bool> AddRestorauntSection(System.Nullable<System.Guid> groupId, ByValue<RestaurantSection> restorauntSection);

        /// <summary>
        /// Takes no arguments and yields object, meaning no result. The image trio is linked
        /// through types: SetBrarovoImage returns a Guid?, and GetBrarovoImage takes a Guid?
        /// imageId.
        /// </summary>
        IServiceMethodCall<object> ClearBrarovoImage();

        /// <summary>
        /// Create, Delete and Edit of auto-addition settings share one parameter shape: a
        /// ByValue-wrapped settings object plus a single bare item. The method name, not the
        /// arguments, decides which change is requested.
        /// </summary>
        IServiceMethodCall<object> CreateAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem);

        IServiceMethodCall<object> DeleteAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem);

        /// <summary>
        /// Takes the bare entity and returns a bool, unlike RestoreGroup, which returns no result.
        /// </summary>
        IServiceMethodCall<bool> DeleteGroup(Group group);

        /// <summary>
        /// Mirrors DeleteGroup for a restaurant section: bare entity in, bool out.
        /// </summary>
        IServiceMethodCall<bool> DeleteSection(RestaurantSection section);

        IServiceMethodCall<object> EditAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem);

        /// <summary>
        /// Returns a plain int rather than a TimeSpan, so callers convert it themselves.
        /// </summary>
        IServiceMethodCall<int> GetDeliveryListUpdateCooldownSec();

        IServiceMethodCall<string> GetDepartmentId();

        IServiceMethodCall<GroupServiceMode> GetMajorServiceMode();

        /// <summary>
        /// imageId is nullable, so a call may pass no id at all. The image comes back as a string.
        /// </summary>
        IServiceMethodCall<string> GetBrarovoImage(System.Nullable<System.Guid> imageId);

        /// <summary>
        /// Differs from GetServerProperty only in the extra loadFromMemory flag. Both return the
        /// value as a string.
        /// </summary>
        IServiceMethodCall<string> GetSavedServerProperty(string name, bool loadFromMemory);

        /// <summary>
        /// Batch form of GetServerProperty. Names go in as a List&lt;string&gt;, and values come
        /// back in a Dictionary&lt;string, string&gt; keyed by property name.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<string, string>> GetServerProperties(System.Collections.Generic.List<string> propertyNames);

        IServiceMethodCall<string> GetServerProperty(string name);

        /// <summary>
        /// These three flag queries take no arguments and each return a single bool.
        /// </summary>
        IServiceMethodCall<bool> IsEnableManualDeliveryZones();

        IServiceMethodCall<bool> IsEnableToCreateDeliveryWithoutCustomer();

        IServiceMethodCall<bool> IsEnableToSaveDeliveryWithoutTerminal();

        /// <summary>
        /// Sends group changes in one call. The group is wrapped in ByValue. Cooking place types
        /// are split into a deleted list of bare entities plus changed and new dictionaries that
        /// map wrapped types to their settings. Points of sale are split into deleted and restored
        /// lists of bare entities and changed and new lists of wrapped ones.
        /// </summary>
        IServiceMethodCall<bool> RefreshGroupProperties(ByValue<Group> valGroup, System.Collections.Generic.List<CookingPlaceType> deletedCpt, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, System.Collections.Generic.List<PointOfSale> deletedPos, System.Collections.Generic.List<ByValue<PointOfSale>> changedPos, System.Collections.Generic.List<ByValue<PointOfSale>> newPos, System.Collections.Generic.List<PointOfSale> restoredPos);

        /// <summary>
        /// Section counterpart of RefreshGroupProperties. Tables use the same deleted, changed, new
        /// and restored split. Cooking place types arrive only as a changed dictionary, with no new
        /// or deleted sets. Two bool section options ride along in the same call.
        /// </summary>
        IServiceMethodCall<bool> RefreshSectionProperties(ByValue<RestaurantSection> valSection, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, System.Collections.Generic.List<Table> deletedTbl, System.Collections.Generic.List<ByValue<Table>> changedTbl, System.Collections.Generic.List<ByValue<Table>> newTbl, System.Collections.Generic.List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema);

        /// <summary>
        /// Restore operations take the bare entity and yield no result, while the matching Delete
        /// operations return a bool.
        /// </summary>
        IServiceMethodCall<object> RestoreGroup(Group group);

        IServiceMethodCall<object> RestoreRestaurantSection(RestaurantSection restaurantSection);

        /// <summary>
        /// The cron expression is passed as a plain string. Nothing in this signature checks its
        /// format.
        /// </summary>
        IServiceMethodCall<object> SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression);

        /// <summary>
        /// Takes a SavedImageRequest and returns a Guid?, which has the same type GetBrarovoImage
        /// accepts as imageId.
        /// </summary>
        IServiceMethodCall<System.Nullable<System.Guid>> SetBrarovoImage(SavedImageRequest imageDto);

        /// <summary>
        /// Batch form of SetServerProperty. It carries the same applyImmediate and saveToFile
        /// flags, which apply to every entry in the dictionary.
        /// </summary>
        IServiceMethodCall<object> SetServerProperties(System.Collections.Generic.Dictionary<string, string> properties, bool applyImmediate, bool saveToFile);

        IServiceMethodCall<object> SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile);

        /// <summary>
        /// Passes both the group and the terminal as bare entities. No result comes back.
        /// </summary>
        IServiceMethodCall<object> SwapGroupMainTerminal(Group group, Terminal newMainTerminal);

        /// <summary>
        /// Each Update operation from here on sends a single ByValue-wrapped settings object and
        /// yields no result, except UpdateDeliveryRestrictions and UpdateGroupLocation.
        /// </summary>
        IServiceMethodCall<object> UpdateCafeSetup(ByValue<CafeSetup> cafeSetup);

        IServiceMethodCall<object> UpdateConception(ByValue<Conception> conception);

        IServiceMethodCall<object> UpdateDeliveryAppearanceSettings(ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings);

        IServiceMethodCall<object> UpdateDeliveryConfirmationSettings(ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings);

        /// <summary>
        /// Sends two wrapped objects in one call: delivery restrictions together with the
        /// auto-assign terminal settings.
        /// </summary>
        IServiceMethodCall<object> UpdateDeliveryRestrictions(ByValue<DeliveryRestrictions> deliveryRestrictions, ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings);

        IServiceMethodCall<object> UpdateDeliverySettings(ByValue<DeliverySettings> deliverySettings);

        IServiceMethodCall<object> UpdateDeliverySmsSendingSettings(ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings);

        IServiceMethodCall<object> UpdateErrorNotificationConfiguration(ByValue<NotificationConfiguration> config);

        IServiceMethodCall<object> UpdateFrontSessionsProperties(ByValue<FrontSessionsProperties> sessionsProperties);

        /// <summary>
        /// Takes a list of wrapped locations rather than a single object, so several locations go
        /// in one request.
        /// </summary>
        IServiceMethodCall<object> UpdateGroupLocation(System.Collections.Generic.List<ByValue<GroupLocation>> items);

        /// <summary>
        /// Same single-wrapped-object pattern as the other Update operations.
        /// </summary>
        IServiceMethodCall<object> UpdateBraratroCard51Settings(ByValue<BraratroCard51Settings> braratroCard51Settings);

        IServiceMethodCall<object> UpdateLogisticsSettings(ByValue<LogisticsSettings> logisticsSettings);
        #endregion

        #region Callback counterparts for sync methods

        /// <summary>
        /// The callback form returns void, so errorHandler and resultHandler are the only channels
        /// for the outcome. resultHandler receives the same type T as the matching
        /// IServiceMethodCall&lt;T&gt;.
        /// </summary>
        void AddGroup(ByValue<Group> group, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        void AddRestorauntSection(System.Nullable<System.Guid> groupId, ByValue<RestaurantSection> restorauntSection, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        /// <summary>
        /// For no-result operations the callback is a parameterless System.Action, standing in for
        /// the object result of the other two forms.
        /// </summary>
        void ClearBrarovoImage(AsyncErrorHandler errorHandler, System.Action resultHandler);

        void CreateAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void DeleteAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void DeleteGroup(Group group, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        void DeleteSection(RestaurantSection section, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        void EditAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void GetDeliveryListUpdateCooldownSec(AsyncErrorHandler errorHandler, System.Action<int> resultHandler);

        void GetDepartmentId(AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        void GetMajorServiceMode(AsyncErrorHandler errorHandler, System.Action<GroupServiceMode> resultHandler);

        void GetBrarovoImage(System.Nullable<System.Guid> imageId, AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        void GetSavedServerProperty(string name, bool loadFromMemory, AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        void GetServerProperties(System.Collections.Generic.List<string> propertyNames, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<string, string>> resultHandler);

        void GetServerProperty(string name, AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        void IsEnableManualDeliveryZones(AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        void IsEnableToCreateDeliveryWithoutCustomer(AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        void IsEnableToSaveDeliveryWithoutTerminal(AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        /// <summary>
        /// Parameter list is identical to the IServiceMethodCall form, with errorHandler and
        /// resultHandler appended at the end.
        /// </summary>
        void RefreshGroupProperties(ByValue<Group> valGroup, System.Collections.Generic.List<CookingPlaceType> deletedCpt, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, System.Collections.Generic.List<PointOfSale> deletedPos, System.Collections.Generic.List<ByValue<PointOfSale>> changedPos, System.Collections.Generic.List<ByValue<PointOfSale>> newPos, System.Collections.Generic.List<PointOfSale> restoredPos, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        /// <summary>
        /// Parameter list is identical to the IServiceMethodCall form, with the two handlers
        /// appended after the two bool options.
        /// </summary>
        void RefreshSectionProperties(ByValue<RestaurantSection> valSection, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, System.Collections.Generic.List<Table> deletedTbl, System.Collections.Generic.List<ByValue<Table>> changedTbl, System.Collections.Generic.List<ByValue<Table>> newTbl, System.Collections.Generic.List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);

        void RestoreGroup(Group group, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void RestoreRestaurantSection(RestaurantSection restaurantSection, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// The result callback receives a Guid?, matching the return type of the other two forms.
        /// </summary>
        void SetBrarovoImage(SavedImageRequest imageDto, AsyncErrorHandler errorHandler, System.Action<System.Nullable<System.Guid>> resultHandler);

        void SetServerProperties(System.Collections.Generic.Dictionary<string, string> properties, bool applyImmediate, bool saveToFile, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void SwapGroupMainTerminal(Group group, Terminal newMainTerminal, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateCafeSetup(ByValue<CafeSetup> cafeSetup, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateConception(ByValue<Conception> conception, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateDeliveryAppearanceSettings(ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateDeliveryConfirmationSettings(ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateDeliveryRestrictions(ByValue<DeliveryRestrictions> deliveryRestrictions, ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateDeliverySettings(ByValue<DeliverySettings> deliverySettings, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateDeliverySmsSendingSettings(ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateErrorNotificationConfiguration(ByValue<NotificationConfiguration> config, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateFrontSessionsProperties(ByValue<FrontSessionsProperties> sessionsProperties, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateGroupLocation(System.Collections.Generic.List<ByValue<GroupLocation>> items, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateBraratroCard51Settings(ByValue<BraratroCard51Settings> braratroCard51Settings, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Last callback declaration; it follows the no-result pattern with a parameterless Action.
        /// </summary>
        void UpdateLogisticsSettings(ByValue<LogisticsSettings> logisticsSettings, AsyncErrorHandler errorHandler, System.Action resultHandler);
        #endregion

        #region Asynchronous counterparts for sync methods

        /// <summary>
        /// The Task form requires asyncState because it has no default, while requestTimeout may be
        /// omitted. A call with only the operation's own arguments therefore binds to the
        /// IServiceMethodCall form, not to this one.
        /// </summary>
        Task<bool> AddGroup(ByValue<Group> group, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<bool> AddRestorauntSection(System.Nullable<System.Guid> groupId, ByValue<RestaurantSection> restorauntSection, object asyncState, System.TimeSpan? requestTimeout = null);

        /// <summary>
        /// No-result operations return Task&lt;object&gt;, mirroring
        /// IServiceMethodCall&lt;object&gt;.
        /// </summary>
        Task<object> ClearBrarovoImage(object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> CreateAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> DeleteAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<bool> DeleteGroup(Group group, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<bool> DeleteSection(RestaurantSection section, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> EditAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<int> GetDeliveryListUpdateCooldownSec(object asyncState, System.TimeSpan? requestTimeout = null);

        Task<string> GetDepartmentId(object asyncState, System.TimeSpan? requestTimeout = null);

        Task<GroupServiceMode> GetMajorServiceMode(object asyncState, System.TimeSpan? requestTimeout = null);

        Task<string> GetBrarovoImage(System.Nullable<System.Guid> imageId, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<string> GetSavedServerProperty(string name, bool loadFromMemory, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<System.Collections.Generic.Dictionary<string, string>> GetServerProperties(System.Collections.Generic.List<string> propertyNames, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<string> GetServerProperty(string name, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<bool> IsEnableManualDeliveryZones(object asyncState, System.TimeSpan? requestTimeout = null);

        Task<bool> IsEnableToCreateDeliveryWithoutCustomer(object asyncState, System.TimeSpan? requestTimeout = null);

        Task<bool> IsEnableToSaveDeliveryWithoutTerminal(object asyncState, System.TimeSpan? requestTimeout = null);

        /// <summary>
        /// Parameter list is identical to the IServiceMethodCall form, with asyncState and the
        /// optional timeout appended.
        /// </summary>
        Task<bool> RefreshGroupProperties(ByValue<Group> valGroup, System.Collections.Generic.List<CookingPlaceType> deletedCpt, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, System.Collections.Generic.List<PointOfSale> deletedPos, System.Collections.Generic.List<ByValue<PointOfSale>> changedPos, System.Collections.Generic.List<ByValue<PointOfSale>> newPos, System.Collections.Generic.List<PointOfSale> restoredPos, object asyncState, System.TimeSpan? requestTimeout = null);

        /// <summary>
        /// Parameter list is identical to the IServiceMethodCall form, with asyncState and the
        /// optional timeout appended after the two bool options.
        /// </summary>
        Task<bool> RefreshSectionProperties(ByValue<RestaurantSection> valSection, System.Collections.Generic.Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, System.Collections.Generic.List<Table> deletedTbl, System.Collections.Generic.List<ByValue<Table>> changedTbl, System.Collections.Generic.List<ByValue<Table>> newTbl, System.Collections.Generic.List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> RestoreGroup(Group group, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> RestoreRestaurantSection(RestaurantSection restaurantSection, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression, object asyncState, System.TimeSpan? requestTimeout = null);

        /// <summary>
        /// Resolves to a Guid?, matching the other two forms.
        /// </summary>
        Task<System.Nullable<System.Guid>> SetBrarovoImage(SavedImageRequest imageDto, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> SetServerProperties(System.Collections.Generic.Dictionary<string, string> properties, bool applyImmediate, bool saveToFile, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> SwapGroupMainTerminal(Group group, Terminal newMainTerminal, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateCafeSetup(ByValue<CafeSetup> cafeSetup, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateConception(ByValue<Conception> conception, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateDeliveryAppearanceSettings(ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateDeliveryConfirmationSettings(ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateDeliveryRestrictions(ByValue<DeliveryRestrictions> deliveryRestrictions, ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateDeliverySettings(ByValue<DeliverySettings> deliverySettings, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateDeliverySmsSendingSettings(ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateErrorNotificationConfiguration(ByValue<NotificationConfiguration> config, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateFrontSessionsProperties(ByValue<FrontSessionsProperties> sessionsProperties, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateGroupLocation(System.Collections.Generic.List<ByValue<GroupLocation>> items, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<object> UpdateBraratroCard51Settings(ByValue<BraratroCard51Settings> braratroCard51Settings, object asyncState, System.TimeSpan? requestTimeout = null);

        /// <summary>
        /// Last Task declaration; it keeps the Task&lt;object&gt; no-result pattern.
        /// </summary>
        Task<object> UpdateLogisticsSettings(ByValue<LogisticsSettings> logisticsSettings, object asyncState, System.TimeSpan? requestTimeout = null);
        #endregion
    }
}
