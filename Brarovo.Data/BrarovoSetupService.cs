/*
 * Forwards each setup operation to a RemoteMethodCaller that the constructor builds once, fixing
 * the service name, the method name and the ordered argument names and types. Each public method
 * only packs its parameters into an object array, in the order the constructor registered them,
 * and hands that array to the matching caller. No value is checked, converted or cached on this
 * side. The readonly caller fields are the only state, and the constructor fills them before any
 * method can run. Results and errors reach the client only through what CreateCall, CallAsync or
 * Call return or invoke.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
	/// <summary>
	/// Client-side proxy for the remote "brarovoSetup" service. Each operation has one
	/// RemoteMethodCaller field and three overloads: an IServiceMethodCall for deferred use, a void
	/// form with error and result callbacks, and a Task form that takes an async state and an
	/// optional timeout.
	/// </summary>
	internal class BrarovoSetupService : IBrarovoSetupService
	{
		/// <summary>
		/// Each caller field is assigned once in the constructor and read by all three overloads of
		/// its operation, so one instance serves the deferred, callback and Task paths alike.
		/// Adding an operation therefore takes a new field, its registration in the constructor and
		/// three forwarding methods that build the same argument array.
		/// </summary>
		private readonly RemoteMethodCaller addGroupCaller;
		private readonly RemoteMethodCaller addRestorauntSectionCaller;
		private readonly RemoteMethodCaller clearBrarovoImageCaller;
		private readonly RemoteMethodCaller createAutoAdditionSettingsCaller;
		private readonly RemoteMethodCaller deleteAutoAdditionSettingsCaller;
		private readonly RemoteMethodCaller deleteGroupCaller;
		private readonly RemoteMethodCaller deleteSectionCaller;
		private readonly RemoteMethodCaller editAutoAdditionSettingsCaller;
		private readonly RemoteMethodCaller getDeliveryListUpdateCooldownSecCaller;
		private readonly RemoteMethodCaller getDepartmentIdCaller;
		private readonly RemoteMethodCaller getMajorServiceModeCaller;
		private readonly RemoteMethodCaller getBrarovoImageCaller;
		private readonly RemoteMethodCaller getSavedServerPropertyCaller;
		private readonly RemoteMethodCaller getServerPropertiesCaller;
		private readonly RemoteMethodCaller getServerPropertyCaller;
		private readonly RemoteMethodCaller isEnableManualDeliveryZonesCaller;
		private readonly RemoteMethodCaller isEnableToCreateDeliveryWithoutCustomerCaller;
		private readonly RemoteMethodCaller isEnableToSaveDeliveryWithoutTerminalCaller;
		private readonly RemoteMethodCaller refreshGroupPropertiesCaller;
		private readonly RemoteMethodCaller refreshSectionPropertiesCaller;
		private readonly RemoteMethodCaller restoreGroupCaller;
		private readonly RemoteMethodCaller restoreRestaurantSectionCaller;
		/// <summary>
		/// Like the other fields, this one is readonly, so it cannot be swapped for a caller bound
		/// to a different method once construction ends.
		/// </summary>
		private readonly RemoteMethodCaller setCostCorrectionSettingsCaller;
		private readonly RemoteMethodCaller setBrarovoImageCaller;
		private readonly RemoteMethodCaller setServerPropertiesCaller;
		private readonly RemoteMethodCaller setServerPropertyCaller;
		private readonly RemoteMethodCaller swapGroupMainTerminalCaller;
		private readonly RemoteMethodCaller updateCafeSetupCaller;
		private readonly RemoteMethodCaller updateConceptionCaller;
		private readonly RemoteMethodCaller updateDeliveryAppearanceSettingsCaller;
		private readonly RemoteMethodCaller updateDeliveryConfirmationSettingsCaller;
		private readonly RemoteMethodCaller updateDeliveryRestrictionsCaller;
		private readonly RemoteMethodCaller updateDeliverySettingsCaller;
		private readonly RemoteMethodCaller updateDeliverySmsSendingSettingsCaller;
		private readonly RemoteMethodCaller updateErrorNotificationConfigurationCaller;
		private readonly RemoteMethodCaller updateFrontSessionsPropertiesCaller;
		private readonly RemoteMethodCaller updateGroupLocationCaller;
		private readonly RemoteMethodCaller updateBraratroCard51SettingsCaller;
		private readonly RemoteMethodCaller updateLogisticsSettingsCaller;

		/// <summary>
		/// Internal, so only code in the same assembly can create the proxy. It creates 39 callers,
		/// each bound to the service name "brarovoSetup", and for each one registers its arguments
		/// by name and CLR type, in positional order.
		/// </summary>
		internal BrarovoSetupService()
		{
			// Every operation follows this pattern: construct the caller with the service and
			// method names, then call AddArg once per parameter. The order of the AddArg calls is
			// the order in which the forwarding methods put values into their object arrays, so a
			// reorder here needs the same reorder in all three overloads.
			addGroupCaller = new RemoteMethodCaller("brarovoSetup", "addGroup");
			// The argument is registered as the wrapped ByValue<Group> type, matching the
			// parameter of AddGroup. The deleteGroup, restoreGroup and swapGroupMainTerminal
			// callers register a bare Group instead, so the registered type has to follow each
			// method's own parameter type, not the entity it carries.
			addGroupCaller.AddArg("group", typeof(Brarovo.Framework.Data.ByValue<Group>));

			addRestorauntSectionCaller = new RemoteMethodCaller("brarovoSetup", "addRestorauntSection");
			// Registered as Nullable<Guid>, the declared type of the groupId parameter. When a
			// client passes no value, boxing turns it into a null element of the argument array.
			addRestorauntSectionCaller.AddArg("groupId", typeof(Nullable<Guid>));
			addRestorauntSectionCaller.AddArg("restorauntSection", typeof(Brarovo.Framework.Data.ByValue<RestaurantSection>));

			// An operation with no AddArg call, such as this one, is later invoked with an empty
			// object array, never with null.
			clearBrarovoImageCaller = new RemoteMethodCaller("brarovoSetup", "clearBrarovoImage");

			// The create, delete and edit callers for auto-addition settings register identical
			// argument lists: the settings wrapped in ByValue, then a bare
			// AutoAdditionSettingsItem. Only the method-name string tells the three apart, so
			// copying one registration to add another means changing that string.
			createAutoAdditionSettingsCaller = new RemoteMethodCaller("brarovoSetup", "createAutoAdditionSettings");
			createAutoAdditionSettingsCaller.AddArg("autoAdditionSettings", typeof(Brarovo.Framework.Data.ByValue<AutoAdditionSettings>));
			createAutoAdditionSettingsCaller.AddArg("autoAdditionSettingsItem", typeof(AutoAdditionSettingsItem));

			deleteAutoAdditionSettingsCaller = new RemoteMethodCaller("brarovoSetup", "deleteAutoAdditionSettings");
			deleteAutoAdditionSettingsCaller.AddArg("autoAdditionSettings", typeof(Brarovo.Framework.Data.ByValue<AutoAdditionSettings>));
			deleteAutoAdditionSettingsCaller.AddArg("autoAdditionSettingsItem", typeof(AutoAdditionSettingsItem));

			deleteGroupCaller = new RemoteMethodCaller("brarovoSetup", "deleteGroup");
			// A bare Group, unlike the ByValue<Group> that addGroupCaller registers; DeleteGroup's
			// parameter type matches this.
			deleteGroupCaller.AddArg("group", typeof(Group));

			deleteSectionCaller = new RemoteMethodCaller("brarovoSetup", "deleteSection");
			// A bare RestaurantSection, matching the parameter of DeleteSection. The add path
			// registers the wrapped ByValue<RestaurantSection> instead.
			deleteSectionCaller.AddArg("section", typeof(RestaurantSection));

			editAutoAdditionSettingsCaller = new RemoteMethodCaller("brarovoSetup", "editAutoAdditionSettings");
			editAutoAdditionSettingsCaller.AddArg("autoAdditionSettings", typeof(Brarovo.Framework.Data.ByValue<AutoAdditionSettings>));
			editAutoAdditionSettingsCaller.AddArg("autoAdditionSettingsItem", typeof(AutoAdditionSettingsItem));

			// This caller, getDepartmentIdCaller, getMajorServiceModeCaller and the three isEnable
			// callers register no arguments. Their forwarding methods pass an empty array.
			getDeliveryListUpdateCooldownSecCaller = new RemoteMethodCaller("brarovoSetup", "getDeliveryListUpdateCooldownSec");

			getDepartmentIdCaller = new RemoteMethodCaller("brarovoSetup", "getDepartmentId");

			getMajorServiceModeCaller = new RemoteMethodCaller("brarovoSetup", "getMajorServiceMode");

			getBrarovoImageCaller = new RemoteMethodCaller("brarovoSetup", "getBrarovoImage");
			// The only get operation whose one argument is a nullable Guid. Its result type,
			// string, is fixed later by the type arguments in the forwarding methods, not here.
			getBrarovoImageCaller.AddArg("imageId", typeof(Nullable<Guid>));

			// Two arguments, a string name followed by a bool loadFromMemory.
			// GetSavedServerProperty builds { name, loadFromMemory } in the same order. For
			// example, name "x" with loadFromMemory true gives a two-element array whose second
			// element is a boxed true.
			getSavedServerPropertyCaller = new RemoteMethodCaller("brarovoSetup", "getSavedServerProperty");
			getSavedServerPropertyCaller.AddArg("name", typeof(string));
			getSavedServerPropertyCaller.AddArg("loadFromMemory", typeof(bool));

			getServerPropertiesCaller = new RemoteMethodCaller("brarovoSetup", "getServerProperties");
			// A single List<string> argument. The forwarding methods declare Dictionary<string,
			// string> as the result type for this operation. An empty or null list is placed in
			// the array unchanged.
			getServerPropertiesCaller.AddArg("propertyNames", typeof(List<string>));

			getServerPropertyCaller = new RemoteMethodCaller("brarovoSetup", "getServerProperty");
			getServerPropertyCaller.AddArg("name", typeof(string));

			isEnableManualDeliveryZonesCaller = new RemoteMethodCaller("brarovoSetup", "isEnableManualDeliveryZones");

			isEnableToCreateDeliveryWithoutCustomerCaller = new RemoteMethodCaller("brarovoSetup", "isEnableToCreateDeliveryWithoutCustomer");

			isEnableToSaveDeliveryWithoutTerminalCaller = new RemoteMethodCaller("brarovoSetup", "isEnableToSaveDeliveryWithoutTerminal");

			// Eight arguments, the most of any operation here, tied with refreshSectionProperties:
			// the group wrapped in ByValue, then deletedCpt, changedCpt, newCpt, deletedPos,
			// changedPos, newPos and restoredPos. changedCpt and newCpt share one dictionary type,
			// and changedPos and newPos share one list type. Swapping either pair in an argument
			// array still compiles, so the order must be checked against this list by eye.
			refreshGroupPropertiesCaller = new RemoteMethodCaller("brarovoSetup", "refreshGroupProperties");
			refreshGroupPropertiesCaller.AddArg("valGroup", typeof(Brarovo.Framework.Data.ByValue<Group>));
			refreshGroupPropertiesCaller.AddArg("deletedCpt", typeof(List<CookingPlaceType>));
			// Both dictionaries of this operation are keyed by ByValue<CookingPlaceType> and map
			// to CookingPlaceTypeSettings. The key is the wrapped form, while the deletedCpt list
			// holds bare CookingPlaceType values.
			refreshGroupPropertiesCaller.AddArg("changedCpt", typeof(Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings>));
			refreshGroupPropertiesCaller.AddArg("newCpt", typeof(Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings>));
			refreshGroupPropertiesCaller.AddArg("deletedPos", typeof(List<PointOfSale>));
			refreshGroupPropertiesCaller.AddArg("changedPos", typeof(List<Brarovo.Framework.Data.ByValue<PointOfSale>>));
			refreshGroupPropertiesCaller.AddArg("newPos", typeof(List<Brarovo.Framework.Data.ByValue<PointOfSale>>));
			refreshGroupPropertiesCaller.AddArg("restoredPos", typeof(List<PointOfSale>));

			// Also eight arguments. deletedTbl and restoredTbl are both List<Table>, changedTbl
			// and newTbl are both List<ByValue<Table>>, and the two trailing flags are both bool.
			// Each of these same-typed pairs keeps its meaning only because the forwarding arrays
			// follow this order.
			refreshSectionPropertiesCaller = new RemoteMethodCaller("brarovoSetup", "refreshSectionProperties");
			refreshSectionPropertiesCaller.AddArg("valSection", typeof(Brarovo.Framework.Data.ByValue<RestaurantSection>));
			refreshSectionPropertiesCaller.AddArg("changedCpt", typeof(Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings>));
			refreshSectionPropertiesCaller.AddArg("deletedTbl", typeof(List<Table>));
			refreshSectionPropertiesCaller.AddArg("changedTbl", typeof(List<Brarovo.Framework.Data.ByValue<Table>>));
			refreshSectionPropertiesCaller.AddArg("newTbl", typeof(List<Brarovo.Framework.Data.ByValue<Table>>));
			refreshSectionPropertiesCaller.AddArg("restoredTbl", typeof(List<Table>));
			// The two bool flags come last, waiterCanOpenOthersOrders first and
			// roundTablesInSectionSchema second.
			refreshSectionPropertiesCaller.AddArg("waiterCanOpenOthersOrders", typeof(bool));
			refreshSectionPropertiesCaller.AddArg("roundTablesInSectionSchema", typeof(bool));

			restoreGroupCaller = new RemoteMethodCaller("brarovoSetup", "restoreGroup");
			// restoreGroup and restoreRestaurantSection each register one bare entity, not a
			// ByValue wrapper.
			restoreGroupCaller.AddArg("group", typeof(Group));

			restoreRestaurantSectionCaller = new RemoteMethodCaller("brarovoSetup", "restoreRestaurantSection");
			restoreRestaurantSectionCaller.AddArg("restaurantSection", typeof(RestaurantSection));

			// A bool followed by a string. The string is passed on exactly as given, with no
			// parsing or validation of the expression in this class.
			setCostCorrectionSettingsCaller = new RemoteMethodCaller("brarovoSetup", "setCostCorrectionSettings");
			setCostCorrectionSettingsCaller.AddArg("isDistributeCostCorrections", typeof(bool));
			setCostCorrectionSettingsCaller.AddArg("costCorrectionCronExpression", typeof(string));

			setBrarovoImageCaller = new RemoteMethodCaller("brarovoSetup", "setBrarovoImage");
			// Takes a SavedImageRequest. The forwarding methods declare a Nullable<Guid> result
			// for it, the same type that getBrarovoImageCaller accepts as imageId.
			setBrarovoImageCaller.AddArg("imageDto", typeof(SavedImageRequest));

			// The plural form registers a string-to-string dictionary plus the same two flags as
			// setServerProperty, applyImmediate then saveToFile. Both flags are bool, so their
			// order is held only by matching these registrations.
			setServerPropertiesCaller = new RemoteMethodCaller("brarovoSetup", "setServerProperties");
			setServerPropertiesCaller.AddArg("properties", typeof(Dictionary<string, string>));
			setServerPropertiesCaller.AddArg("applyImmediate", typeof(bool));
			setServerPropertiesCaller.AddArg("saveToFile", typeof(bool));

			// Four arguments: name, value, applyImmediate, saveToFile. The name and value are both
			// strings, which is a second same-typed pair whose order the forwarding methods must
			// keep.
			setServerPropertyCaller = new RemoteMethodCaller("brarovoSetup", "setServerProperty");
			setServerPropertyCaller.AddArg("name", typeof(string));
			setServerPropertyCaller.AddArg("value", typeof(string));
			setServerPropertyCaller.AddArg("applyImmediate", typeof(bool));
			setServerPropertyCaller.AddArg("saveToFile", typeof(bool));

			// Two arguments, a bare Group and a Terminal, neither wrapped in ByValue.
			swapGroupMainTerminalCaller = new RemoteMethodCaller("brarovoSetup", "swapGroupMainTerminal");
			swapGroupMainTerminalCaller.AddArg("group", typeof(Group));
			swapGroupMainTerminalCaller.AddArg("newMainTerminal", typeof(Terminal));

			// From here on, each update caller registers one ByValue-wrapped settings object. The
			// exceptions are updateDeliveryRestrictions, which registers two, and
			// updateGroupLocation, which registers a list of wrapped GroupLocation items.
			updateCafeSetupCaller = new RemoteMethodCaller("brarovoSetup", "updateCafeSetup");
			updateCafeSetupCaller.AddArg("cafeSetup", typeof(Brarovo.Framework.Data.ByValue<CafeSetup>));

			updateConceptionCaller = new RemoteMethodCaller("brarovoSetup", "updateConception");
			updateConceptionCaller.AddArg("conception", typeof(Brarovo.Framework.Data.ByValue<Conception>));

			updateDeliveryAppearanceSettingsCaller = new RemoteMethodCaller("brarovoSetup", "updateDeliveryAppearanceSettings");
			updateDeliveryAppearanceSettingsCaller.AddArg("deliveryAppearanceSettings", typeof(Brarovo.Framework.Data.ByValue<DeliveryAppearanceSettings>));

			updateDeliveryConfirmationSettingsCaller = new RemoteMethodCaller("brarovoSetup", "updateDeliveryConfirmationSettings");
			updateDeliveryConfirmationSettingsCaller.AddArg("deliveryConfirmationSettings", typeof(Brarovo.Framework.Data.ByValue<DeliveryConfirmationSettings>));

			updateDeliveryRestrictionsCaller = new RemoteMethodCaller("brarovoSetup", "updateDeliveryRestrictions");
			updateDeliveryRestrictionsCaller.AddArg("deliveryRestrictions", typeof(Brarovo.Framework.Data.ByValue<DeliveryRestrictions>));
			// The second argument of updateDeliveryRestrictions, so both the restrictions and the
			// auto-assign settings travel in one remote call.
			updateDeliveryRestrictionsCaller.AddArg("autoAssignSettings", typeof(Brarovo.Framework.Data.ByValue<AutoAssignDeliveryTerminalSettings>));

			updateDeliverySettingsCaller = new RemoteMethodCaller("brarovoSetup", "updateDeliverySettings");
			updateDeliverySettingsCaller.AddArg("deliverySettings", typeof(Brarovo.Framework.Data.ByValue<DeliverySettings>));

			updateDeliverySmsSendingSettingsCaller = new RemoteMethodCaller("brarovoSetup", "updateDeliverySmsSendingSettings");
			updateDeliverySmsSendingSettingsCaller.AddArg("deliverySmsSendingSettings", typeof(Brarovo.Framework.Data.ByValue<DeliverySmsSendingSettings>));

			updateErrorNotificationConfigurationCaller = new RemoteMethodCaller("brarovoSetup", "updateErrorNotificationConfiguration");
			updateErrorNotificationConfigurationCaller.AddArg("config", typeof(Brarovo.Framework.Data.ByValue<NotificationConfiguration>));

			updateFrontSessionsPropertiesCaller = new RemoteMethodCaller("brarovoSetup", "updateFrontSessionsProperties");
			updateFrontSessionsPropertiesCaller.AddArg("sessionsProperties", typeof(Brarovo.Framework.Data.ByValue<FrontSessionsProperties>));

			updateGroupLocationCaller = new RemoteMethodCaller("brarovoSetup", "updateGroupLocation");
			// A single argument that is a whole list, not one argument per GroupLocation.
			updateGroupLocationCaller.AddArg("items", typeof(List<Brarovo.Framework.Data.ByValue<GroupLocation>>));

			updateBraratroCard51SettingsCaller = new RemoteMethodCaller("brarovoSetup", "updateBraratroCard51Settings");
			updateBraratroCard51SettingsCaller.AddArg("braratroCard51Settings", typeof(Brarovo.Framework.Data.ByValue<BraratroCard51Settings>));

			updateLogisticsSettingsCaller = new RemoteMethodCaller("brarovoSetup", "updateLogisticsSettings");
			updateLogisticsSettingsCaller.AddArg("logisticsSettings", typeof(Brarovo.Framework.Data.ByValue<LogisticsSettings>));
		}

		/// <summary>
		/// The deferred overloads return CreateCall's IServiceMethodCall&lt;T&gt; directly. The
		/// type argument, bool here, is the only place in this class that states an operation's
		/// result type, because the constructor registers argument types but no result type.
		/// </summary>
		public IServiceMethodCall<bool> AddGroup(Brarovo.Framework.Data.ByValue<Group> group)
		{
			return addGroupCaller.CreateCall<bool>(new object[] { group });
		}

		public IServiceMethodCall<bool> AddRestorauntSection(Nullable<Guid> groupId, Brarovo.Framework.Data.ByValue<RestaurantSection> restorauntSection)
		{
			// The array { groupId, restorauntSection } follows the constructor's AddArg order. A
			// groupId without a value becomes a null element after boxing.
			return addRestorauntSectionCaller.CreateCall<bool>(new object[] { groupId, restorauntSection });
		}

		public IServiceMethodCall<object> ClearBrarovoImage()
		{
			// An operation without a result uses object as the type argument. The callback
			// overload for the same operation takes a plain Action, so no value is handed back
			// there.
			return clearBrarovoImageCaller.CreateCall<object>(new object[] {  });
		}

		public IServiceMethodCall<object> CreateAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem)
		{
			// The settings and the item form a two-element array, in the same order as all three
			// auto-addition operations.
			return createAutoAdditionSettingsCaller.CreateCall<object>(new object[] { autoAdditionSettings, autoAdditionSettingsItem });
		}

		public IServiceMethodCall<object> DeleteAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem)
		{
			return deleteAutoAdditionSettingsCaller.CreateCall<object>(new object[] { autoAdditionSettings, autoAdditionSettingsItem });
		}

		public IServiceMethodCall<bool> DeleteGroup(Group group)
		{
			// DeleteGroup declares a bool result, while RestoreGroup for the same bare Group
			// declares object, so the two are not symmetric in what a client receives.
			return deleteGroupCaller.CreateCall<bool>(new object[] { group });
		}

		public IServiceMethodCall<bool> DeleteSection(RestaurantSection section)
		{
			return deleteSectionCaller.CreateCall<bool>(new object[] { section });
		}

		public IServiceMethodCall<object> EditAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem)
		{
			return editAutoAdditionSettingsCaller.CreateCall<object>(new object[] { autoAdditionSettings, autoAdditionSettingsItem });
		}

		public IServiceMethodCall<int> GetDeliveryListUpdateCooldownSec()
		{
			// The int type argument is the whole contract for this result on the client side; this
			// class does not convert or interpret the number.
			return getDeliveryListUpdateCooldownSecCaller.CreateCall<int>(new object[] {  });
		}

		public IServiceMethodCall<string> GetDepartmentId()
		{
			return getDepartmentIdCaller.CreateCall<string>(new object[] {  });
		}

		public IServiceMethodCall<GroupServiceMode> GetMajorServiceMode()
		{
			// The result is typed as GroupServiceMode directly through the type argument, with no
			// mapping in this class.
			return getMajorServiceModeCaller.CreateCall<GroupServiceMode>(new object[] {  });
		}

		public IServiceMethodCall<string> GetBrarovoImage(Nullable<Guid> imageId)
		{
			// GetBrarovoImage(null) builds a one-element array holding a null reference, because
			// boxing an empty Nullable<Guid> yields null.
			return getBrarovoImageCaller.CreateCall<string>(new object[] { imageId });
		}

		public IServiceMethodCall<string> GetSavedServerProperty(string name, bool loadFromMemory)
		{
			// Both values are boxed into the array in registration order: first name, then
			// loadFromMemory.
			return getSavedServerPropertyCaller.CreateCall<string>(new object[] { name, loadFromMemory });
		}

		public IServiceMethodCall<Dictionary<string, string>> GetServerProperties(List<string> propertyNames)
		{
			// The list is passed as one element, not spread, so an empty list still produces a
			// one-element array.
			return getServerPropertiesCaller.CreateCall<Dictionary<string, string>>(new object[] { propertyNames });
		}

		public IServiceMethodCall<string> GetServerProperty(string name)
		{
			return getServerPropertyCaller.CreateCall<string>(new object[] { name });
		}

		public IServiceMethodCall<bool> IsEnableManualDeliveryZones()
		{
			// The three isEnable operations share this shape: no arguments and a bool result.
			return isEnableManualDeliveryZonesCaller.CreateCall<bool>(new object[] {  });
		}

		public IServiceMethodCall<bool> IsEnableToCreateDeliveryWithoutCustomer()
		{
			return isEnableToCreateDeliveryWithoutCustomerCaller.CreateCall<bool>(new object[] {  });
		}

		public IServiceMethodCall<bool> IsEnableToSaveDeliveryWithoutTerminal()
		{
			return isEnableToSaveDeliveryWithoutTerminalCaller.CreateCall<bool>(new object[] {  });
		}

		public IServiceMethodCall<bool> RefreshGroupProperties(Brarovo.Framework.Data.ByValue<Group> valGroup, List<CookingPlaceType> deletedCpt, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, List<PointOfSale> deletedPos, List<Brarovo.Framework.Data.ByValue<PointOfSale>> changedPos, List<Brarovo.Framework.Data.ByValue<PointOfSale>> newPos, List<PointOfSale> restoredPos)
		{
			// Packs all eight parameters, from valGroup first to restoredPos last. This order must
			// stay identical to the constructor's registrations and to the other two
			// RefreshGroupProperties overloads.
			return refreshGroupPropertiesCaller.CreateCall<bool>(new object[] { valGroup, deletedCpt, changedCpt, newCpt, deletedPos, changedPos, newPos, restoredPos });
		}

		public IServiceMethodCall<bool> RefreshSectionProperties(Brarovo.Framework.Data.ByValue<RestaurantSection> valSection, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, List<Table> deletedTbl, List<Brarovo.Framework.Data.ByValue<Table>> changedTbl, List<Brarovo.Framework.Data.ByValue<Table>> newTbl, List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema)
		{
			// For example, passing true and then false for the two flags gives an array ending {
			// ..., true, false }, so waiterCanOpenOthersOrders is true and
			// roundTablesInSectionSchema is false, by position alone.
			return refreshSectionPropertiesCaller.CreateCall<bool>(new object[] { valSection, changedCpt, deletedTbl, changedTbl, newTbl, restoredTbl, waiterCanOpenOthersOrders, roundTablesInSectionSchema });
		}

		public IServiceMethodCall<object> RestoreGroup(Group group)
		{
			// A bare Group goes in and object is the declared result, in contrast to the bool that
			// DeleteGroup declares.
			return restoreGroupCaller.CreateCall<object>(new object[] { group });
		}

		public IServiceMethodCall<object> RestoreRestaurantSection(RestaurantSection restaurantSection)
		{
			return restoreRestaurantSectionCaller.CreateCall<object>(new object[] { restaurantSection });
		}

		public IServiceMethodCall<object> SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression)
		{
			// The bool comes first and the string second, matching the registration. A null string
			// is placed in the array as it is.
			return setCostCorrectionSettingsCaller.CreateCall<object>(new object[] { isDistributeCostCorrections, costCorrectionCronExpression });
		}

		public IServiceMethodCall<Nullable<Guid>> SetBrarovoImage(SavedImageRequest imageDto)
		{
			// Nullable<Guid> is the declared result type, so a response with no id maps to an
			// empty nullable and not to Guid.Empty, as far as this type argument goes.
			return setBrarovoImageCaller.CreateCall<Nullable<Guid>>(new object[] { imageDto });
		}

		public IServiceMethodCall<object> SetServerProperties(Dictionary<string, string> properties, bool applyImmediate, bool saveToFile)
		{
			// The dictionary and both flags become a three-element array. The dictionary itself is
			// passed as one element, not expanded into name and value pairs.
			return setServerPropertiesCaller.CreateCall<object>(new object[] { properties, applyImmediate, saveToFile });
		}

		public IServiceMethodCall<object> SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile)
		{
			// For example, name "a", value "b", applyImmediate true and saveToFile false build {
			// "a", "b", true, false }, with both flags boxed.
			return setServerPropertyCaller.CreateCall<object>(new object[] { name, value, applyImmediate, saveToFile });
		}

		public IServiceMethodCall<object> SwapGroupMainTerminal(Group group, Terminal newMainTerminal)
		{
			// Group comes first and Terminal second, as the constructor registers them.
			return swapGroupMainTerminalCaller.CreateCall<object>(new object[] { group, newMainTerminal });
		}

		public IServiceMethodCall<object> UpdateCafeSetup(Brarovo.Framework.Data.ByValue<CafeSetup> cafeSetup)
		{
			// Single-argument update operations from here on wrap their value in a one-element
			// array and declare object as the result.
			return updateCafeSetupCaller.CreateCall<object>(new object[] { cafeSetup });
		}

		public IServiceMethodCall<object> UpdateConception(Brarovo.Framework.Data.ByValue<Conception> conception)
		{
			return updateConceptionCaller.CreateCall<object>(new object[] { conception });
		}

		public IServiceMethodCall<object> UpdateDeliveryAppearanceSettings(Brarovo.Framework.Data.ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings)
		{
			return updateDeliveryAppearanceSettingsCaller.CreateCall<object>(new object[] { deliveryAppearanceSettings });
		}

		public IServiceMethodCall<object> UpdateDeliveryConfirmationSettings(Brarovo.Framework.Data.ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings)
		{
			return updateDeliveryConfirmationSettingsCaller.CreateCall<object>(new object[] { deliveryConfirmationSettings });
		}

		public IServiceMethodCall<object> UpdateDeliveryRestrictions(Brarovo.Framework.Data.ByValue<DeliveryRestrictions> deliveryRestrictions, Brarovo.Framework.Data.ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings)
		{
			// The only update that sends two wrapped settings objects; restrictions come before
			// autoAssignSettings.
			return updateDeliveryRestrictionsCaller.CreateCall<object>(new object[] { deliveryRestrictions, autoAssignSettings });
		}

		public IServiceMethodCall<object> UpdateDeliverySettings(Brarovo.Framework.Data.ByValue<DeliverySettings> deliverySettings)
		{
			return updateDeliverySettingsCaller.CreateCall<object>(new object[] { deliverySettings });
		}

		public IServiceMethodCall<object> UpdateDeliverySmsSendingSettings(Brarovo.Framework.Data.ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings)
		{
			return updateDeliverySmsSendingSettingsCaller.CreateCall<object>(new object[] { deliverySmsSendingSettings });
		}

		public IServiceMethodCall<object> UpdateErrorNotificationConfiguration(Brarovo.Framework.Data.ByValue<NotificationConfiguration> config)
		{
			return updateErrorNotificationConfigurationCaller.CreateCall<object>(new object[] { config });
		}

		public IServiceMethodCall<object> UpdateFrontSessionsProperties(Brarovo.Framework.Data.ByValue<FrontSessionsProperties> sessionsProperties)
		{
			return updateFrontSessionsPropertiesCaller.CreateCall<object>(new object[] { sessionsProperties });
		}

		public IServiceMethodCall<object> UpdateGroupLocation(List<Brarovo.Framework.Data.ByValue<GroupLocation>> items)
		{
			// The whole list becomes one element of the array, not one element per item. An empty
			// list still yields a one-element array.
			return updateGroupLocationCaller.CreateCall<object>(new object[] { items });
		}

		public IServiceMethodCall<object> UpdateBraratroCard51Settings(Brarovo.Framework.Data.ByValue<BraratroCard51Settings> braratroCard51Settings)
		{
			return updateBraratroCard51SettingsCaller.CreateCall<object>(new object[] { braratroCard51Settings });
		}

		public IServiceMethodCall<object> UpdateLogisticsSettings(Brarovo.Framework.Data.ByValue<LogisticsSettings> logisticsSettings)
		{
			// Last of the deferred overloads. Every overload in this group ends in a single
			// CreateCall with an array built the same way.
			return updateLogisticsSettingsCaller.CreateCall<object>(new object[] { logisticsSettings });
		}

		/// <summary>
		/// The callback overloads take errorHandler before resultHandler in their own signatures
		/// but pass them to CallAsync in reverse order, result first. Every callback overload here
		/// follows that order. They return void, so the outcome reaches the client only through the
		/// two handlers.
		/// </summary>
		public void AddGroup(Brarovo.Framework.Data.ByValue<Group> group, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			addGroupCaller.CallAsync(new object[] { group }, resultHandler, errorHandler);
		}

		public void AddRestorauntSection(Nullable<Guid> groupId, Brarovo.Framework.Data.ByValue<RestaurantSection> restorauntSection, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// Same two-element array as the deferred form. The handlers differ only in where they
			// go in the CallAsync call.
			addRestorauntSectionCaller.CallAsync(new object[] { groupId, restorauntSection }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Here resultHandler is a plain Action, matching the object type argument of the deferred
		/// ClearBrarovoImage. The same pairing holds for every operation whose deferred form uses
		/// object.
		/// </summary>
		public void ClearBrarovoImage(AsyncErrorHandler errorHandler, Action resultHandler)
		{
			clearBrarovoImageCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void CreateAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The argument array is identical to the deferred CreateAutoAdditionSettings; only the
			// dispatch through CallAsync differs.
			createAutoAdditionSettingsCaller.CallAsync(new object[] { autoAdditionSettings, autoAdditionSettingsItem }, resultHandler, errorHandler);
		}

		public void DeleteAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteAutoAdditionSettingsCaller.CallAsync(new object[] { autoAdditionSettings, autoAdditionSettingsItem }, resultHandler, errorHandler);
		}

		public void DeleteGroup(Group group, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// An Action<bool> handler, matching the bool type argument of the deferred
			// DeleteGroup.
			deleteGroupCaller.CallAsync(new object[] { group }, resultHandler, errorHandler);
		}

		public void DeleteSection(RestaurantSection section, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			deleteSectionCaller.CallAsync(new object[] { section }, resultHandler, errorHandler);
		}

		public void EditAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			editAutoAdditionSettingsCaller.CallAsync(new object[] { autoAdditionSettings, autoAdditionSettingsItem }, resultHandler, errorHandler);
		}

		public void GetDeliveryListUpdateCooldownSec(AsyncErrorHandler errorHandler, Action<int> resultHandler)
		{
			// An Action<int> handler. The int declared for the deferred form is what this handler
			// is typed to receive.
			getDeliveryListUpdateCooldownSecCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void GetDepartmentId(AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getDepartmentIdCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void GetMajorServiceMode(AsyncErrorHandler errorHandler, Action<GroupServiceMode> resultHandler)
		{
			// The handler is typed Action<GroupServiceMode>, the same type the deferred form
			// declares.
			getMajorServiceModeCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void GetBrarovoImage(Nullable<Guid> imageId, AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			// As in the deferred form, an empty imageId reaches CallAsync as a null array element.
			getBrarovoImageCaller.CallAsync(new object[] { imageId }, resultHandler, errorHandler);
		}

		public void GetSavedServerProperty(string name, bool loadFromMemory, AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getSavedServerPropertyCaller.CallAsync(new object[] { name, loadFromMemory }, resultHandler, errorHandler);
		}

		public void GetServerProperties(List<string> propertyNames, AsyncErrorHandler errorHandler, Action<Dictionary<string, string>> resultHandler)
		{
			// The handler receives a Dictionary<string, string>, typed the same as the deferred
			// form's result.
			getServerPropertiesCaller.CallAsync(new object[] { propertyNames }, resultHandler, errorHandler);
		}

		public void GetServerProperty(string name, AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getServerPropertyCaller.CallAsync(new object[] { name }, resultHandler, errorHandler);
		}

		public void IsEnableManualDeliveryZones(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			isEnableManualDeliveryZonesCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void IsEnableToCreateDeliveryWithoutCustomer(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			isEnableToCreateDeliveryWithoutCustomerCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void IsEnableToSaveDeliveryWithoutTerminal(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			isEnableToSaveDeliveryWithoutTerminalCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void RefreshGroupProperties(Brarovo.Framework.Data.ByValue<Group> valGroup, List<CookingPlaceType> deletedCpt, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, List<PointOfSale> deletedPos, List<Brarovo.Framework.Data.ByValue<PointOfSale>> changedPos, List<Brarovo.Framework.Data.ByValue<PointOfSale>> newPos, List<PointOfSale> restoredPos, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// Ten parameters: the eight operation arguments, in the same order as the other
			// overloads, then the two handlers.
			refreshGroupPropertiesCaller.CallAsync(new object[] { valGroup, deletedCpt, changedCpt, newCpt, deletedPos, changedPos, newPos, restoredPos }, resultHandler, errorHandler);
		}

		public void RefreshSectionProperties(Brarovo.Framework.Data.ByValue<RestaurantSection> valSection, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, List<Table> deletedTbl, List<Brarovo.Framework.Data.ByValue<Table>> changedTbl, List<Brarovo.Framework.Data.ByValue<Table>> newTbl, List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// The two flags stay at the end of the array, with the handlers passed separately to
			// CallAsync.
			refreshSectionPropertiesCaller.CallAsync(new object[] { valSection, changedCpt, deletedTbl, changedTbl, newTbl, restoredTbl, waiterCanOpenOthersOrders, roundTablesInSectionSchema }, resultHandler, errorHandler);
		}

		public void RestoreGroup(Group group, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// A plain Action handler, since this operation declares object rather than bool.
			restoreGroupCaller.CallAsync(new object[] { group }, resultHandler, errorHandler);
		}

		public void RestoreRestaurantSection(RestaurantSection restaurantSection, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			restoreRestaurantSectionCaller.CallAsync(new object[] { restaurantSection }, resultHandler, errorHandler);
		}

		public void SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The bool and string arguments match the deferred form, and the plain Action signals
			// completion with no value.
			setCostCorrectionSettingsCaller.CallAsync(new object[] { isDistributeCostCorrections, costCorrectionCronExpression }, resultHandler, errorHandler);
		}

		public void SetBrarovoImage(SavedImageRequest imageDto, AsyncErrorHandler errorHandler, Action<Nullable<Guid>> resultHandler)
		{
			// The handler is typed Action<Nullable<Guid>>, matching the deferred SetBrarovoImage.
			setBrarovoImageCaller.CallAsync(new object[] { imageDto }, resultHandler, errorHandler);
		}

		public void SetServerProperties(Dictionary<string, string> properties, bool applyImmediate, bool saveToFile, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Three arguments, with the two flags in registration order: applyImmediate, then
			// saveToFile.
			setServerPropertiesCaller.CallAsync(new object[] { properties, applyImmediate, saveToFile }, resultHandler, errorHandler);
		}

		public void SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Four arguments in registration order, then the result and error handlers in
			// CallAsync's order.
			setServerPropertyCaller.CallAsync(new object[] { name, value, applyImmediate, saveToFile }, resultHandler, errorHandler);
		}

		public void SwapGroupMainTerminal(Group group, Terminal newMainTerminal, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Group and Terminal in registration order, with a plain Action for completion.
			swapGroupMainTerminalCaller.CallAsync(new object[] { group, newMainTerminal }, resultHandler, errorHandler);
		}

		public void UpdateCafeSetup(Brarovo.Framework.Data.ByValue<CafeSetup> cafeSetup, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateCafeSetupCaller.CallAsync(new object[] { cafeSetup }, resultHandler, errorHandler);
		}

		public void UpdateConception(Brarovo.Framework.Data.ByValue<Conception> conception, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateConceptionCaller.CallAsync(new object[] { conception }, resultHandler, errorHandler);
		}

		public void UpdateDeliveryAppearanceSettings(Brarovo.Framework.Data.ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliveryAppearanceSettingsCaller.CallAsync(new object[] { deliveryAppearanceSettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliveryConfirmationSettings(Brarovo.Framework.Data.ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliveryConfirmationSettingsCaller.CallAsync(new object[] { deliveryConfirmationSettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliveryRestrictions(Brarovo.Framework.Data.ByValue<DeliveryRestrictions> deliveryRestrictions, Brarovo.Framework.Data.ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Both wrapped settings objects travel in one array, restrictions first.
			updateDeliveryRestrictionsCaller.CallAsync(new object[] { deliveryRestrictions, autoAssignSettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliverySettings(Brarovo.Framework.Data.ByValue<DeliverySettings> deliverySettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliverySettingsCaller.CallAsync(new object[] { deliverySettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliverySmsSendingSettings(Brarovo.Framework.Data.ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliverySmsSendingSettingsCaller.CallAsync(new object[] { deliverySmsSendingSettings }, resultHandler, errorHandler);
		}

		public void UpdateErrorNotificationConfiguration(Brarovo.Framework.Data.ByValue<NotificationConfiguration> config, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateErrorNotificationConfigurationCaller.CallAsync(new object[] { config }, resultHandler, errorHandler);
		}

		public void UpdateFrontSessionsProperties(Brarovo.Framework.Data.ByValue<FrontSessionsProperties> sessionsProperties, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateFrontSessionsPropertiesCaller.CallAsync(new object[] { sessionsProperties }, resultHandler, errorHandler);
		}

		public void UpdateGroupLocation(List<Brarovo.Framework.Data.ByValue<GroupLocation>> items, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The list goes in as one array element, the same as in the deferred form.
			updateGroupLocationCaller.CallAsync(new object[] { items }, resultHandler, errorHandler);
		}

		public void UpdateBraratroCard51Settings(Brarovo.Framework.Data.ByValue<BraratroCard51Settings> braratroCard51Settings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateBraratroCard51SettingsCaller.CallAsync(new object[] { braratroCard51Settings }, resultHandler, errorHandler);
		}

		public void UpdateLogisticsSettings(Brarovo.Framework.Data.ByValue<LogisticsSettings> logisticsSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Last callback overload, the same shape as the other single-argument updates.
			updateLogisticsSettingsCaller.CallAsync(new object[] { logisticsSettings }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The Task overloads pass asyncState and requestTimeout to Call after the argument array.
		/// asyncState has no default and must be supplied, even if as null. requestTimeout defaults
		/// to null and is forwarded unchanged, so what an absent timeout means is decided inside
		/// Call, not here.
		/// </summary>
		public Task<bool> AddGroup(Brarovo.Framework.Data.ByValue<Group> group, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return addGroupCaller.Call<bool>(new object[] { group }, asyncState, requestTimeout);
		}

		public Task<bool> AddRestorauntSection(Nullable<Guid> groupId, Brarovo.Framework.Data.ByValue<RestaurantSection> restorauntSection, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Same argument array as the other two AddRestorauntSection overloads, followed by the
			// state and timeout.
			return addRestorauntSectionCaller.Call<bool>(new object[] { groupId, restorauntSection }, asyncState, requestTimeout);
		}

		public Task<object> ClearBrarovoImage(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// A Task<object>, the Task counterpart of the plain Action in the callback form.
			return clearBrarovoImageCaller.Call<object>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<object> CreateAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return createAutoAdditionSettingsCaller.Call<object>(new object[] { autoAdditionSettings, autoAdditionSettingsItem }, asyncState, requestTimeout);
		}

		public Task<object> DeleteAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return deleteAutoAdditionSettingsCaller.Call<object>(new object[] { autoAdditionSettings, autoAdditionSettingsItem }, asyncState, requestTimeout);
		}

		public Task<bool> DeleteGroup(Group group, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Task<bool>, in line with the bool type argument of the deferred DeleteGroup.
			return deleteGroupCaller.Call<bool>(new object[] { group }, asyncState, requestTimeout);
		}

		public Task<bool> DeleteSection(RestaurantSection section, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return deleteSectionCaller.Call<bool>(new object[] { section }, asyncState, requestTimeout);
		}

		public Task<object> EditAutoAdditionSettings(Brarovo.Framework.Data.ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return editAutoAdditionSettingsCaller.Call<object>(new object[] { autoAdditionSettings, autoAdditionSettingsItem }, asyncState, requestTimeout);
		}

		public Task<int> GetDeliveryListUpdateCooldownSec(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Task<int>; the number is returned exactly as Call's Task produces it.
			return getDeliveryListUpdateCooldownSecCaller.Call<int>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<string> GetDepartmentId(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getDepartmentIdCaller.Call<string>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<GroupServiceMode> GetMajorServiceMode(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getMajorServiceModeCaller.Call<GroupServiceMode>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<string> GetBrarovoImage(Nullable<Guid> imageId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// An empty imageId is still sent as a null array element, and the timeout is forwarded
			// separately.
			return getBrarovoImageCaller.Call<string>(new object[] { imageId }, asyncState, requestTimeout);
		}

		public Task<string> GetSavedServerProperty(string name, bool loadFromMemory, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getSavedServerPropertyCaller.Call<string>(new object[] { name, loadFromMemory }, asyncState, requestTimeout);
		}

		public Task<Dictionary<string, string>> GetServerProperties(List<string> propertyNames, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The list of names is one argument; asyncState and requestTimeout are not part of the
			// remote argument array.
			return getServerPropertiesCaller.Call<Dictionary<string, string>>(new object[] { propertyNames }, asyncState, requestTimeout);
		}

		public Task<string> GetServerProperty(string name, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getServerPropertyCaller.Call<string>(new object[] { name }, asyncState, requestTimeout);
		}

		public Task<bool> IsEnableManualDeliveryZones(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return isEnableManualDeliveryZonesCaller.Call<bool>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<bool> IsEnableToCreateDeliveryWithoutCustomer(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return isEnableToCreateDeliveryWithoutCustomerCaller.Call<bool>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<bool> IsEnableToSaveDeliveryWithoutTerminal(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return isEnableToSaveDeliveryWithoutTerminalCaller.Call<bool>(new object[] {  }, asyncState, requestTimeout);
		}

		public Task<bool> RefreshGroupProperties(Brarovo.Framework.Data.ByValue<Group> valGroup, List<CookingPlaceType> deletedCpt, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, List<PointOfSale> deletedPos, List<Brarovo.Framework.Data.ByValue<PointOfSale>> changedPos, List<Brarovo.Framework.Data.ByValue<PointOfSale>> newPos, List<PointOfSale> restoredPos, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Ten parameters: the eight operation arguments in registration order, then asyncState
			// and the optional timeout.
			return refreshGroupPropertiesCaller.Call<bool>(new object[] { valGroup, deletedCpt, changedCpt, newCpt, deletedPos, changedPos, newPos, restoredPos }, asyncState, requestTimeout);
		}

		public Task<bool> RefreshSectionProperties(Brarovo.Framework.Data.ByValue<RestaurantSection> valSection, Dictionary<Brarovo.Framework.Data.ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, List<Table> deletedTbl, List<Brarovo.Framework.Data.ByValue<Table>> changedTbl, List<Brarovo.Framework.Data.ByValue<Table>> newTbl, List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The flag order in the array is the same as in the deferred and callback overloads.
			return refreshSectionPropertiesCaller.Call<bool>(new object[] { valSection, changedCpt, deletedTbl, changedTbl, newTbl, restoredTbl, waiterCanOpenOthersOrders, roundTablesInSectionSchema }, asyncState, requestTimeout);
		}

		public Task<object> RestoreGroup(Group group, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return restoreGroupCaller.Call<object>(new object[] { group }, asyncState, requestTimeout);
		}

		public Task<object> RestoreRestaurantSection(RestaurantSection restaurantSection, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return restoreRestaurantSectionCaller.Call<object>(new object[] { restaurantSection }, asyncState, requestTimeout);
		}

		public Task<object> SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return setCostCorrectionSettingsCaller.Call<object>(new object[] { isDistributeCostCorrections, costCorrectionCronExpression }, asyncState, requestTimeout);
		}

		public Task<Nullable<Guid>> SetBrarovoImage(SavedImageRequest imageDto, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Task<Nullable<Guid>>, the same result type as the other two SetBrarovoImage
			// overloads.
			return setBrarovoImageCaller.Call<Nullable<Guid>>(new object[] { imageDto }, asyncState, requestTimeout);
		}

		public Task<object> SetServerProperties(Dictionary<string, string> properties, bool applyImmediate, bool saveToFile, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The flags follow the dictionary in registration order; asyncState and the timeout
			// stay outside the array.
			return setServerPropertiesCaller.Call<object>(new object[] { properties, applyImmediate, saveToFile }, asyncState, requestTimeout);
		}

		public Task<object> SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Four remote arguments, then the state and timeout that Call receives on their own.
			return setServerPropertyCaller.Call<object>(new object[] { name, value, applyImmediate, saveToFile }, asyncState, requestTimeout);
		}

		public Task<object> SwapGroupMainTerminal(Group group, Terminal newMainTerminal, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return swapGroupMainTerminalCaller.Call<object>(new object[] { group, newMainTerminal }, asyncState, requestTimeout);
		}

		public Task<object> UpdateCafeSetup(Brarovo.Framework.Data.ByValue<CafeSetup> cafeSetup, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateCafeSetupCaller.Call<object>(new object[] { cafeSetup }, asyncState, requestTimeout);
		}

		public Task<object> UpdateConception(Brarovo.Framework.Data.ByValue<Conception> conception, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateConceptionCaller.Call<object>(new object[] { conception }, asyncState, requestTimeout);
		}

		public Task<object> UpdateDeliveryAppearanceSettings(Brarovo.Framework.Data.ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliveryAppearanceSettingsCaller.Call<object>(new object[] { deliveryAppearanceSettings }, asyncState, requestTimeout);
		}

		public Task<object> UpdateDeliveryConfirmationSettings(Brarovo.Framework.Data.ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliveryConfirmationSettingsCaller.Call<object>(new object[] { deliveryConfirmationSettings }, asyncState, requestTimeout);
		}

		public Task<object> UpdateDeliveryRestrictions(Brarovo.Framework.Data.ByValue<DeliveryRestrictions> deliveryRestrictions, Brarovo.Framework.Data.ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Restrictions and auto-assign settings form a two-element array, as in the other two
			// overloads.
			return updateDeliveryRestrictionsCaller.Call<object>(new object[] { deliveryRestrictions, autoAssignSettings }, asyncState, requestTimeout);
		}

		public Task<object> UpdateDeliverySettings(Brarovo.Framework.Data.ByValue<DeliverySettings> deliverySettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliverySettingsCaller.Call<object>(new object[] { deliverySettings }, asyncState, requestTimeout);
		}

		public Task<object> UpdateDeliverySmsSendingSettings(Brarovo.Framework.Data.ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliverySmsSendingSettingsCaller.Call<object>(new object[] { deliverySmsSendingSettings }, asyncState, requestTimeout);
		}

		public Task<object> UpdateErrorNotificationConfiguration(Brarovo.Framework.Data.ByValue<NotificationConfiguration> config, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateErrorNotificationConfigurationCaller.Call<object>(new object[] { config }, asyncState, requestTimeout);
		}

		public Task<object> UpdateFrontSessionsProperties(Brarovo.Framework.Data.ByValue<FrontSessionsProperties> sessionsProperties, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateFrontSessionsPropertiesCaller.Call<object>(new object[] { sessionsProperties }, asyncState, requestTimeout);
		}

		public Task<object> UpdateGroupLocation(List<Brarovo.Framework.Data.ByValue<GroupLocation>> items, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The list is one array element here as well.
			return updateGroupLocationCaller.Call<object>(new object[] { items }, asyncState, requestTimeout);
		}

		public Task<object> UpdateBraratroCard51Settings(Brarovo.Framework.Data.ByValue<BraratroCard51Settings> braratroCard51Settings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateBraratroCard51SettingsCaller.Call<object>(new object[] { braratroCard51Settings }, asyncState, requestTimeout);
		}

		public Task<object> UpdateLogisticsSettings(Brarovo.Framework.Data.ByValue<LogisticsSettings> logisticsSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Returns Call's Task as it is, without async or await. Anything Call throws before it
			// produces a Task propagates straight out of this method, not through the Task, and
			// the same holds for every Task overload.
			return updateLogisticsSettingsCaller.Call<object>(new object[] { logisticsSettings }, asyncState, requestTimeout);
		}
	}
}
