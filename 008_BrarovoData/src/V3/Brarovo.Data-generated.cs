/*
 * Wraps a set of remote setup operations as client-side calls. Each operation has one
 * RemoteMethodCaller field naming the service and the remote method. The constructor registers, in
 * order, the name and declared type of each argument that operation takes. Every operation is
 * offered in three forms that reuse the same caller and build the same argument array: CreateCall
 * yields an IServiceMethodCall<T>, CallAsync takes an error handler and a result callback, and
 * Call returns a Task<T> with an async state and an optional timeout. The class holds no state
 * beyond the callers, which are built once and never reassigned, so every later call depends on
 * the constructor's registrations.
 */
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Services;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Brarovo.Data.V3
{
	/// <summary>
	/// Implements IBrarovoSetupService purely by forwarding. No method inspects, checks or alters
	/// its arguments, so null values, empty lists and empty dictionaries pass straight into the
	/// argument array, and any validation happens beyond this class. The internal constructor
	/// limits creation to code in the same assembly.
	/// </summary>
	internal class BrarovoSetupService : IBrarovoSetupService
	{
		/// <summary>
		/// Each of the 39 caller fields pairs the fixed service name with one remote operation
		/// name, and the same-named public methods in all three call forms reuse it. Each field is
		/// readonly and assigned in its initializer, so a caller is built once per instance, before
		/// the constructor body runs. The AddArg registrations made there therefore land on the
		/// same object every later call uses.
		/// </summary>
		private readonly RemoteMethodCaller addGroupCaller = new RemoteMethodCaller("BrarovoSetupService", "addGroup");

		/// <summary>
		/// The operation name is passed exactly as written, with the "Restoraunt" spelling, while
		/// the restore counterpart further down uses "Restaurant". The C# method names follow the
		/// same split, so renaming either side must keep each string paired with its own operation.
		/// </summary>
		private readonly RemoteMethodCaller addRestorauntSectionCaller = new RemoteMethodCaller("BrarovoSetupService", "addRestorauntSection");

		/// <summary>
		/// This caller gets no AddArg registration, and every method using it passes
		/// Array.Empty&lt;object&gt;(). The same holds for getDeliveryListUpdateCooldownSec,
		/// getDepartmentId, getMajorServiceMode and the three isEnable callers, seven no-argument
		/// operations in all.
		/// </summary>
		private readonly RemoteMethodCaller clearBrarovoImageCaller = new RemoteMethodCaller("BrarovoSetupService", "clearBrarovoImage");

		private readonly RemoteMethodCaller createAutoAdditionSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "createAutoAdditionSettings");

		private readonly RemoteMethodCaller deleteAutoAdditionSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "deleteAutoAdditionSettings");

		private readonly RemoteMethodCaller deleteGroupCaller = new RemoteMethodCaller("BrarovoSetupService", "deleteGroup");

		private readonly RemoteMethodCaller deleteSectionCaller = new RemoteMethodCaller("BrarovoSetupService", "deleteSection");

		private readonly RemoteMethodCaller editAutoAdditionSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "editAutoAdditionSettings");

		private readonly RemoteMethodCaller getDeliveryListUpdateCooldownSecCaller = new RemoteMethodCaller("BrarovoSetupService", "getDeliveryListUpdateCooldownSec");

		private readonly RemoteMethodCaller getDepartmentIdCaller = new RemoteMethodCaller("BrarovoSetupService", "getDepartmentId");

		private readonly RemoteMethodCaller getMajorServiceModeCaller = new RemoteMethodCaller("BrarovoSetupService", "getMajorServiceMode");

		private readonly RemoteMethodCaller getBrarovoImageCaller = new RemoteMethodCaller("BrarovoSetupService", "getBrarovoImage");

		/// <summary>
		/// getSavedServerProperty and getServerProperty are separate operations. The saved variant
		/// registers a second argument, loadFromMemory, while getServerProperty registers only the
		/// name.
		/// </summary>
		private readonly RemoteMethodCaller getSavedServerPropertyCaller = new RemoteMethodCaller("BrarovoSetupService", "getSavedServerProperty");

		/// <summary>
		/// getServerProperties takes a list of names, and its methods are typed to return
		/// Dictionary&lt;string, string&gt;; it is the many-name counterpart of the single-name
		/// lookup below.
		/// </summary>
		private readonly RemoteMethodCaller getServerPropertiesCaller = new RemoteMethodCaller("BrarovoSetupService", "getServerProperties");

		private readonly RemoteMethodCaller getServerPropertyCaller = new RemoteMethodCaller("BrarovoSetupService", "getServerProperty");

		/// <summary>
		/// The three isEnable callers take no arguments, and their methods are typed bool in every
		/// form.
		/// </summary>
		private readonly RemoteMethodCaller isEnableManualDeliveryZonesCaller = new RemoteMethodCaller("BrarovoSetupService", "isEnableManualDeliveryZones");

		private readonly RemoteMethodCaller isEnableToCreateDeliveryWithoutCustomerCaller = new RemoteMethodCaller("BrarovoSetupService", "isEnableToCreateDeliveryWithoutCustomer");

		private readonly RemoteMethodCaller isEnableToSaveDeliveryWithoutTerminalCaller = new RemoteMethodCaller("BrarovoSetupService", "isEnableToSaveDeliveryWithoutTerminal");

		/// <summary>
		/// The two refresh callers carry the longest argument lists in the class, eight
		/// registrations each, so their call sites build eight-element arrays.
		/// </summary>
		private readonly RemoteMethodCaller refreshGroupPropertiesCaller = new RemoteMethodCaller("BrarovoSetupService", "refreshGroupProperties");

		private readonly RemoteMethodCaller refreshSectionPropertiesCaller = new RemoteMethodCaller("BrarovoSetupService", "refreshSectionProperties");

		private readonly RemoteMethodCaller restoreGroupCaller = new RemoteMethodCaller("BrarovoSetupService", "restoreGroup");

		private readonly RemoteMethodCaller restoreRestaurantSectionCaller = new RemoteMethodCaller("BrarovoSetupService", "restoreRestaurantSection");

		/// <summary>
		/// setCostCorrectionSettings pairs a bool with a string named as a cron expression. The
		/// string is passed through unchanged, so its format is not checked anywhere in this class.
		/// </summary>
		private readonly RemoteMethodCaller setCostCorrectionSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "setCostCorrectionSettings");

		private readonly RemoteMethodCaller setBrarovoImageCaller = new RemoteMethodCaller("BrarovoSetupService", "setBrarovoImage");

		/// <summary>
		/// setServerProperties and setServerProperty both end with the applyImmediate and
		/// saveToFile flags, in that order, after the data they carry.
		/// </summary>
		private readonly RemoteMethodCaller setServerPropertiesCaller = new RemoteMethodCaller("BrarovoSetupService", "setServerProperties");

		private readonly RemoteMethodCaller setServerPropertyCaller = new RemoteMethodCaller("BrarovoSetupService", "setServerProperty");

		/// <summary>
		/// swapGroupMainTerminal takes a Group and a Terminal, both registered unwrapped rather
		/// than as ByValue.
		/// </summary>
		private readonly RemoteMethodCaller swapGroupMainTerminalCaller = new RemoteMethodCaller("BrarovoSetupService", "swapGroupMainTerminal");

		private readonly RemoteMethodCaller updateCafeSetupCaller = new RemoteMethodCaller("BrarovoSetupService", "updateCafeSetup");

		private readonly RemoteMethodCaller updateConceptionCaller = new RemoteMethodCaller("BrarovoSetupService", "updateConception");

		private readonly RemoteMethodCaller updateDeliveryAppearanceSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateDeliveryAppearanceSettings");

		private readonly RemoteMethodCaller updateDeliveryConfirmationSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateDeliveryConfirmationSettings");

		private readonly RemoteMethodCaller updateDeliveryRestrictionsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateDeliveryRestrictions");

		private readonly RemoteMethodCaller updateDeliverySettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateDeliverySettings");

		private readonly RemoteMethodCaller updateDeliverySmsSendingSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateDeliverySmsSendingSettings");

		private readonly RemoteMethodCaller updateErrorNotificationConfigurationCaller = new RemoteMethodCaller("BrarovoSetupService", "updateErrorNotificationConfiguration");

		private readonly RemoteMethodCaller updateFrontSessionsPropertiesCaller = new RemoteMethodCaller("BrarovoSetupService", "updateFrontSessionsProperties");

		private readonly RemoteMethodCaller updateGroupLocationCaller = new RemoteMethodCaller("BrarovoSetupService", "updateGroupLocation");

		private readonly RemoteMethodCaller updateBraratroCard51SettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateBraratroCard51Settings");

		/// <summary>
		/// This is the last caller. A new operation needs a field like these, AddArg lines in the
		/// constructor if it takes arguments, and a method in each of the three call forms below.
		/// </summary>
		private readonly RemoteMethodCaller updateLogisticsSettingsCaller = new RemoteMethodCaller("BrarovoSetupService", "updateLogisticsSettings");

		/// <summary>
		/// Registers a name and a declared type for each argument of each caller that takes
		/// arguments. For any one caller, the order of its AddArg calls is the order in which the
		/// methods below place values in their object arrays. A caller with no registration is only
		/// ever used with an empty array. All registrations finish before the constructor returns,
		/// so no method can reach a caller that is still being set up.
		/// </summary>
		internal BrarovoSetupService()
		{
			// The registered type copies the method's parameter type exactly, wrapper included.
			// addGroup declares ByValue<Group> here, while deleteGroup, restoreGroup and
			// swapGroupMainTerminal declare plain Group, matching their own parameters. Changing a
			// parameter's type means changing the matching typeof as well.
			addGroupCaller.AddArg("group", typeof(ByValue<Group>));
			// groupId is declared Guid?, so a missing id can be sent. A null Guid? boxes to a null
			// reference in the argument array; the same applies to imageId for getBrarovoImage.
			addRestorauntSectionCaller.AddArg("groupId", typeof(Guid?));
			addRestorauntSectionCaller.AddArg("restorauntSection", typeof(ByValue<RestaurantSection>));
			// The create, delete and edit auto-addition callers register the identical pair
			// (ByValue<AutoAdditionSettings>, AutoAdditionSettingsItem) in the same order. Their
			// methods build identical two-element arrays, and only the target operation differs.
			createAutoAdditionSettingsCaller.AddArg("autoAdditionSettings", typeof(ByValue<AutoAdditionSettings>));
			createAutoAdditionSettingsCaller.AddArg("autoAdditionSettingsItem", typeof(AutoAdditionSettingsItem));
			deleteAutoAdditionSettingsCaller.AddArg("autoAdditionSettings", typeof(ByValue<AutoAdditionSettings>));
			deleteAutoAdditionSettingsCaller.AddArg("autoAdditionSettingsItem", typeof(AutoAdditionSettingsItem));
			deleteGroupCaller.AddArg("group", typeof(Group));
			deleteSectionCaller.AddArg("section", typeof(RestaurantSection));
			editAutoAdditionSettingsCaller.AddArg("autoAdditionSettings", typeof(ByValue<AutoAdditionSettings>));
			editAutoAdditionSettingsCaller.AddArg("autoAdditionSettingsItem", typeof(AutoAdditionSettingsItem));
			getBrarovoImageCaller.AddArg("imageId", typeof(Guid?));
			// Example: GetSavedServerProperty("n", true) builds { "n", true }. Index 0 matches
			// this name registration, and index 1, the boxed bool, matches loadFromMemory.
			getSavedServerPropertyCaller.AddArg("name", typeof(string));
			getSavedServerPropertyCaller.AddArg("loadFromMemory", typeof(bool));
			getServerPropertiesCaller.AddArg("propertyNames", typeof(List<string>));
			getServerPropertyCaller.AddArg("name", typeof(string));
			// Eight registrations in a fixed order: the group, then the deleted, changed and new
			// cooking place types, then the deleted, changed, new and restored points of sale.
			// Deleted and restored entries use the plain element types, while changed and new
			// entries use ByValue. The changed and new cooking place types are dictionaries from
			// ByValue keys to settings rather than lists.
			refreshGroupPropertiesCaller.AddArg("valGroup", typeof(ByValue<Group>));
			refreshGroupPropertiesCaller.AddArg("deletedCpt", typeof(List<CookingPlaceType>));
			// changedCpt and newCpt share one type, as do changedPos and newPos, and deletedPos
			// and restoredPos. Two swapped positions in a call-site array would still compile, so
			// the order here and in the arrays must be compared by name.
			refreshGroupPropertiesCaller.AddArg("changedCpt", typeof(Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings>));
			refreshGroupPropertiesCaller.AddArg("newCpt", typeof(Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings>));
			refreshGroupPropertiesCaller.AddArg("deletedPos", typeof(List<PointOfSale>));
			refreshGroupPropertiesCaller.AddArg("changedPos", typeof(List<ByValue<PointOfSale>>));
			refreshGroupPropertiesCaller.AddArg("newPos", typeof(List<ByValue<PointOfSale>>));
			refreshGroupPropertiesCaller.AddArg("restoredPos", typeof(List<PointOfSale>));
			// The section refresh uses the same changed-cooking-place-type dictionary type as the
			// group refresh, but has no deleted or new set for it. It is followed by four table
			// lists and two flags, eight arguments in all.
			refreshSectionPropertiesCaller.AddArg("valSection", typeof(ByValue<RestaurantSection>));
			refreshSectionPropertiesCaller.AddArg("changedCpt", typeof(Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings>));
			refreshSectionPropertiesCaller.AddArg("deletedTbl", typeof(List<Table>));
			refreshSectionPropertiesCaller.AddArg("changedTbl", typeof(List<ByValue<Table>>));
			refreshSectionPropertiesCaller.AddArg("newTbl", typeof(List<ByValue<Table>>));
			refreshSectionPropertiesCaller.AddArg("restoredTbl", typeof(List<Table>));
			// waiterCanOpenOthersOrders and roundTablesInSectionSchema are both bool and adjacent,
			// so exchanging them in a call-site array would go unnoticed by the compiler. The
			// array order in the RefreshSectionProperties methods must match these two lines name
			// for name.
			refreshSectionPropertiesCaller.AddArg("waiterCanOpenOthersOrders", typeof(bool));
			refreshSectionPropertiesCaller.AddArg("roundTablesInSectionSchema", typeof(bool));
			restoreGroupCaller.AddArg("group", typeof(Group));
			restoreRestaurantSectionCaller.AddArg("restaurantSection", typeof(RestaurantSection));
			setCostCorrectionSettingsCaller.AddArg("isDistributeCostCorrections", typeof(bool));
			setCostCorrectionSettingsCaller.AddArg("costCorrectionCronExpression", typeof(string));
			// setBrarovoImage sends a single SavedImageRequest, and its methods are typed to
			// return Guid?, so a null id can come back.
			setBrarovoImageCaller.AddArg("imageDto", typeof(SavedImageRequest));
			// properties maps names to string values. The two flags registered after it follow the
			// same order as for setServerProperty, so both operations share one shape: the data
			// first, then applyImmediate, then saveToFile.
			setServerPropertiesCaller.AddArg("properties", typeof(Dictionary<string, string>));
			setServerPropertiesCaller.AddArg("applyImmediate", typeof(bool));
			setServerPropertiesCaller.AddArg("saveToFile", typeof(bool));
			// Example: SetServerProperty("a", "b", true, false) yields the four-element array {
			// "a", "b", true, false }, which matches these four registrations index by index.
			setServerPropertyCaller.AddArg("name", typeof(string));
			setServerPropertyCaller.AddArg("value", typeof(string));
			setServerPropertyCaller.AddArg("applyImmediate", typeof(bool));
			setServerPropertyCaller.AddArg("saveToFile", typeof(bool));
			swapGroupMainTerminalCaller.AddArg("group", typeof(Group));
			swapGroupMainTerminalCaller.AddArg("newMainTerminal", typeof(Terminal));
			// From here on, each update caller registers one ByValue-wrapped settings object. The
			// exceptions are updateDeliveryRestrictions, which takes two, and updateGroupLocation,
			// which takes a list.
			updateCafeSetupCaller.AddArg("cafeSetup", typeof(ByValue<CafeSetup>));
			updateConceptionCaller.AddArg("conception", typeof(ByValue<Conception>));
			updateDeliveryAppearanceSettingsCaller.AddArg("deliveryAppearanceSettings", typeof(ByValue<DeliveryAppearanceSettings>));
			updateDeliveryConfirmationSettingsCaller.AddArg("deliveryConfirmationSettings", typeof(ByValue<DeliveryConfirmationSettings>));
			// Two ByValue arguments: the restrictions first and the auto-assign terminal settings
			// second. All three UpdateDeliveryRestrictions methods use this same order.
			updateDeliveryRestrictionsCaller.AddArg("deliveryRestrictions", typeof(ByValue<DeliveryRestrictions>));
			updateDeliveryRestrictionsCaller.AddArg("autoAssignSettings", typeof(ByValue<AutoAssignDeliveryTerminalSettings>));
			updateDeliverySettingsCaller.AddArg("deliverySettings", typeof(ByValue<DeliverySettings>));
			updateDeliverySmsSendingSettingsCaller.AddArg("deliverySmsSendingSettings", typeof(ByValue<DeliverySmsSendingSettings>));
			updateErrorNotificationConfigurationCaller.AddArg("config", typeof(ByValue<NotificationConfiguration>));
			updateFrontSessionsPropertiesCaller.AddArg("sessionsProperties", typeof(ByValue<FrontSessionsProperties>));
			// updateGroupLocation is the only update that takes a list, so several locations
			// travel as one argument rather than in separate calls.
			updateGroupLocationCaller.AddArg("items", typeof(List<ByValue<GroupLocation>>));
			updateBraratroCard51SettingsCaller.AddArg("braratroCard51Settings", typeof(ByValue<BraratroCard51Settings>));
			updateLogisticsSettingsCaller.AddArg("logisticsSettings", typeof(ByValue<LogisticsSettings>));
		}

		/// <summary>
		/// First of the three call forms: CreateCall&lt;T&gt; returns an
		/// IServiceMethodCall&lt;T&gt; built from the caller and a newly allocated argument array,
		/// and this class adds no logic around it. The T used here is the same T used by the
		/// callback and Task forms of the same operation, bool for AddGroup.
		/// </summary>
		public IServiceMethodCall<bool> AddGroup(ByValue<Group> group)
		{
			// A new array is allocated on each call, so the arguments of one call are not shared
			// with another's. The single element lines up with the single group registration.
			return addGroupCaller.CreateCall<bool>(new object[1] { group });
		}

		public IServiceMethodCall<bool> AddRestorauntSection(Guid? groupId, ByValue<RestaurantSection> restorauntSection)
		{
			// Index 0 is groupId and index 1 is the section, the order registered in the
			// constructor. A null groupId stays null in the array.
			return addRestorauntSectionCaller.CreateCall<bool>(new object[2] { groupId, restorauntSection });
		}

		/// <summary>
		/// ClearBrarovoImage takes nothing and is typed object, the type this class uses wherever
		/// an operation's result has no specific type.
		/// </summary>
		public IServiceMethodCall<object> ClearBrarovoImage()
		{
			// Array.Empty<object>() returns a cached zero-length array, so no-argument operations
			// allocate no array per call. This matches the absence of any AddArg for this caller.
			return clearBrarovoImageCaller.CreateCall<object>(Array.Empty<object>());
		}

		public IServiceMethodCall<object> CreateAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem)
		{
			// Same two-element shape as the delete and edit auto-addition methods: settings at
			// index 0, item at index 1.
			return createAutoAdditionSettingsCaller.CreateCall<object>(new object[2] { autoAdditionSettings, autoAdditionSettingsItem });
		}

		public IServiceMethodCall<object> DeleteAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem)
		{
			return deleteAutoAdditionSettingsCaller.CreateCall<object>(new object[2] { autoAdditionSettings, autoAdditionSettingsItem });
		}

		/// <summary>
		/// DeleteGroup and DeleteSection take the plain entity types and are typed bool, like
		/// AddGroup and AddRestorauntSection.
		/// </summary>
		public IServiceMethodCall<bool> DeleteGroup(Group group)
		{
			return deleteGroupCaller.CreateCall<bool>(new object[1] { group });
		}

		public IServiceMethodCall<bool> DeleteSection(RestaurantSection section)
		{
			return deleteSectionCaller.CreateCall<bool>(new object[1] { section });
		}

		public IServiceMethodCall<object> EditAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem)
		{
			return editAutoAdditionSettingsCaller.CreateCall<object>(new object[2] { autoAdditionSettings, autoAdditionSettingsItem });
		}

		/// <summary>
		/// The result is typed int and is whatever the remote operation reports; no conversion or
		/// range check happens here.
		/// </summary>
		public IServiceMethodCall<int> GetDeliveryListUpdateCooldownSec()
		{
			return getDeliveryListUpdateCooldownSecCaller.CreateCall<int>(Array.Empty<object>());
		}

		public IServiceMethodCall<string> GetDepartmentId()
		{
			return getDepartmentIdCaller.CreateCall<string>(Array.Empty<object>());
		}

		/// <summary>
		/// GroupServiceMode is the result type of this operation in all three forms.
		/// </summary>
		public IServiceMethodCall<GroupServiceMode> GetMajorServiceMode()
		{
			return getMajorServiceModeCaller.CreateCall<GroupServiceMode>(Array.Empty<object>());
		}

		/// <summary>
		/// imageId may be null; the boxed null goes in at index 0, and the result is typed string.
		/// </summary>
		public IServiceMethodCall<string> GetBrarovoImage(Guid? imageId)
		{
			return getBrarovoImageCaller.CreateCall<string>(new object[1] { imageId });
		}

		public IServiceMethodCall<string> GetSavedServerProperty(string name, bool loadFromMemory)
		{
			return getSavedServerPropertyCaller.CreateCall<string>(new object[2] { name, loadFromMemory });
		}

		/// <summary>
		/// The name list goes in as a single argument rather than spread across the array, so the
		/// array has one element whatever the number of names, including zero.
		/// </summary>
		public IServiceMethodCall<Dictionary<string, string>> GetServerProperties(List<string> propertyNames)
		{
			return getServerPropertiesCaller.CreateCall<Dictionary<string, string>>(new object[1] { propertyNames });
		}

		public IServiceMethodCall<string> GetServerProperty(string name)
		{
			return getServerPropertyCaller.CreateCall<string>(new object[1] { name });
		}

		public IServiceMethodCall<bool> IsEnableManualDeliveryZones()
		{
			return isEnableManualDeliveryZonesCaller.CreateCall<bool>(Array.Empty<object>());
		}

		public IServiceMethodCall<bool> IsEnableToCreateDeliveryWithoutCustomer()
		{
			return isEnableToCreateDeliveryWithoutCustomerCaller.CreateCall<bool>(Array.Empty<object>());
		}

		public IServiceMethodCall<bool> IsEnableToSaveDeliveryWithoutTerminal()
		{
			return isEnableToSaveDeliveryWithoutTerminalCaller.CreateCall<bool>(Array.Empty<object>());
		}

		/// <summary>
		/// Eight parameters become an eight-element array in declaration order: 0 valGroup, 1
		/// deletedCpt, 2 changedCpt, 3 newCpt, 4 deletedPos, 5 changedPos, 6 newPos, 7 restoredPos.
		/// This matches the constructor's registrations one for one. Lists and dictionaries go in
		/// as references, and null or empty ones pass through unchanged.
		/// </summary>
		public IServiceMethodCall<bool> RefreshGroupProperties(ByValue<Group> valGroup, List<CookingPlaceType> deletedCpt, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, List<PointOfSale> deletedPos, List<ByValue<PointOfSale>> changedPos, List<ByValue<PointOfSale>> newPos, List<PointOfSale> restoredPos)
		{
			return refreshGroupPropertiesCaller.CreateCall<bool>(new object[8] { valGroup, deletedCpt, changedCpt, newCpt, deletedPos, changedPos, newPos, restoredPos });
		}

		public IServiceMethodCall<bool> RefreshSectionProperties(ByValue<RestaurantSection> valSection, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, List<Table> deletedTbl, List<ByValue<Table>> changedTbl, List<ByValue<Table>> newTbl, List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema)
		{
			// Array order: valSection, changedCpt, then the four table lists as deleted, changed,
			// new and restored, then the two flags boxed as bool. That is eight values for eight
			// registrations.
			return refreshSectionPropertiesCaller.CreateCall<bool>(new object[8] { valSection, changedCpt, deletedTbl, changedTbl, newTbl, restoredTbl, waiterCanOpenOthersOrders, roundTablesInSectionSchema });
		}

		public IServiceMethodCall<object> RestoreGroup(Group group)
		{
			return restoreGroupCaller.CreateCall<object>(new object[1] { group });
		}

		public IServiceMethodCall<object> RestoreRestaurantSection(RestaurantSection restaurantSection)
		{
			return restoreRestaurantSectionCaller.CreateCall<object>(new object[1] { restaurantSection });
		}

		public IServiceMethodCall<object> SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression)
		{
			// The flag and the cron expression string go into the array as given, flag first,
			// matching the registration order.
			return setCostCorrectionSettingsCaller.CreateCall<object>(new object[2] { isDistributeCostCorrections, costCorrectionCronExpression });
		}

		/// <summary>
		/// The result is typed Guid?, so callers of every form must allow for a null id.
		/// </summary>
		public IServiceMethodCall<Guid?> SetBrarovoImage(SavedImageRequest imageDto)
		{
			return setBrarovoImageCaller.CreateCall<Guid?>(new object[1] { imageDto });
		}

		public IServiceMethodCall<object> SetServerProperties(Dictionary<string, string> properties, bool applyImmediate, bool saveToFile)
		{
			return setServerPropertiesCaller.CreateCall<object>(new object[3] { properties, applyImmediate, saveToFile });
		}

		public IServiceMethodCall<object> SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile)
		{
			// name, value, applyImmediate, saveToFile: the bools are boxed into the object array
			// at indexes 2 and 3.
			return setServerPropertyCaller.CreateCall<object>(new object[4] { name, value, applyImmediate, saveToFile });
		}

		public IServiceMethodCall<object> SwapGroupMainTerminal(Group group, Terminal newMainTerminal)
		{
			// The group goes at index 0 and the new main terminal at index 1.
			return swapGroupMainTerminalCaller.CreateCall<object>(new object[2] { group, newMainTerminal });
		}

		public IServiceMethodCall<object> UpdateCafeSetup(ByValue<CafeSetup> cafeSetup)
		{
			return updateCafeSetupCaller.CreateCall<object>(new object[1] { cafeSetup });
		}

		public IServiceMethodCall<object> UpdateConception(ByValue<Conception> conception)
		{
			return updateConceptionCaller.CreateCall<object>(new object[1] { conception });
		}

		public IServiceMethodCall<object> UpdateDeliveryAppearanceSettings(ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings)
		{
			return updateDeliveryAppearanceSettingsCaller.CreateCall<object>(new object[1] { deliveryAppearanceSettings });
		}

		public IServiceMethodCall<object> UpdateDeliveryConfirmationSettings(ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings)
		{
			return updateDeliveryConfirmationSettingsCaller.CreateCall<object>(new object[1] { deliveryConfirmationSettings });
		}

		public IServiceMethodCall<object> UpdateDeliveryRestrictions(ByValue<DeliveryRestrictions> deliveryRestrictions, ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings)
		{
			// The restrictions go at index 0 and the auto-assign settings at index 1, the only
			// update with two arguments.
			return updateDeliveryRestrictionsCaller.CreateCall<object>(new object[2] { deliveryRestrictions, autoAssignSettings });
		}

		public IServiceMethodCall<object> UpdateDeliverySettings(ByValue<DeliverySettings> deliverySettings)
		{
			return updateDeliverySettingsCaller.CreateCall<object>(new object[1] { deliverySettings });
		}

		public IServiceMethodCall<object> UpdateDeliverySmsSendingSettings(ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings)
		{
			return updateDeliverySmsSendingSettingsCaller.CreateCall<object>(new object[1] { deliverySmsSendingSettings });
		}

		public IServiceMethodCall<object> UpdateErrorNotificationConfiguration(ByValue<NotificationConfiguration> config)
		{
			return updateErrorNotificationConfigurationCaller.CreateCall<object>(new object[1] { config });
		}

		public IServiceMethodCall<object> UpdateFrontSessionsProperties(ByValue<FrontSessionsProperties> sessionsProperties)
		{
			return updateFrontSessionsPropertiesCaller.CreateCall<object>(new object[1] { sessionsProperties });
		}

		public IServiceMethodCall<object> UpdateGroupLocation(List<ByValue<GroupLocation>> items)
		{
			// The whole list is one element of the array, so an empty list still produces a
			// one-element array.
			return updateGroupLocationCaller.CreateCall<object>(new object[1] { items });
		}

		public IServiceMethodCall<object> UpdateBraratroCard51Settings(ByValue<BraratroCard51Settings> braratroCard51Settings)
		{
			return updateBraratroCard51SettingsCaller.CreateCall<object>(new object[1] { braratroCard51Settings });
		}

		public IServiceMethodCall<object> UpdateLogisticsSettings(ByValue<LogisticsSettings> logisticsSettings)
		{
			// This is the last member of the CreateCall form; the callback form follows with the
			// same operations in the same order.
			return updateLogisticsSettingsCaller.CreateCall<object>(new object[1] { logisticsSettings });
		}

		/// <summary>
		/// Callback form: the caller supplies an AsyncErrorHandler and a result handler, and the
		/// method returns nothing. The method's own parameters list errorHandler before
		/// resultHandler, but CallAsync receives them the other way round, result first. Every
		/// method of this form keeps that swap, so a new method should copy the call as written
		/// rather than follow the parameter order.
		/// </summary>
		public void AddGroup(ByValue<Group> group, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// The argument array is built exactly as in the CreateCall form of AddGroup.
			addGroupCaller.CallAsync(new object[1] { group }, resultHandler, errorHandler);
		}

		public void AddRestorauntSection(Guid? groupId, ByValue<RestaurantSection> restorauntSection, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			addRestorauntSectionCaller.CallAsync(new object[2] { groupId, restorauntSection }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Operations typed object in the other two forms take a plain Action here, with no result
		/// value. This holds for ClearBrarovoImage and every other such operation.
		/// </summary>
		public void ClearBrarovoImage(AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The no-argument callback methods also pass the cached empty array.
			clearBrarovoImageCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		public void CreateAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			createAutoAdditionSettingsCaller.CallAsync(new object[2] { autoAdditionSettings, autoAdditionSettingsItem }, resultHandler, errorHandler);
		}

		public void DeleteAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteAutoAdditionSettingsCaller.CallAsync(new object[2] { autoAdditionSettings, autoAdditionSettingsItem }, resultHandler, errorHandler);
		}

		public void DeleteGroup(Group group, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			deleteGroupCaller.CallAsync(new object[1] { group }, resultHandler, errorHandler);
		}

		public void DeleteSection(RestaurantSection section, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			deleteSectionCaller.CallAsync(new object[1] { section }, resultHandler, errorHandler);
		}

		public void EditAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			editAutoAdditionSettingsCaller.CallAsync(new object[2] { autoAdditionSettings, autoAdditionSettingsItem }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Action&lt;int&gt; receives the same int that the other forms are typed to return.
		/// </summary>
		public void GetDeliveryListUpdateCooldownSec(AsyncErrorHandler errorHandler, Action<int> resultHandler)
		{
			getDeliveryListUpdateCooldownSecCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		public void GetDepartmentId(AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getDepartmentIdCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		/// <summary>
		/// Action&lt;GroupServiceMode&gt; mirrors the result type of the other two forms.
		/// </summary>
		public void GetMajorServiceMode(AsyncErrorHandler errorHandler, Action<GroupServiceMode> resultHandler)
		{
			getMajorServiceModeCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		public void GetBrarovoImage(Guid? imageId, AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getBrarovoImageCaller.CallAsync(new object[1] { imageId }, resultHandler, errorHandler);
		}

		public void GetSavedServerProperty(string name, bool loadFromMemory, AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getSavedServerPropertyCaller.CallAsync(new object[2] { name, loadFromMemory }, resultHandler, errorHandler);
		}

		public void GetServerProperties(List<string> propertyNames, AsyncErrorHandler errorHandler, Action<Dictionary<string, string>> resultHandler)
		{
			// The name list is again a single argument; the handler is typed to receive the
			// name-to-value dictionary.
			getServerPropertiesCaller.CallAsync(new object[1] { propertyNames }, resultHandler, errorHandler);
		}

		public void GetServerProperty(string name, AsyncErrorHandler errorHandler, Action<string> resultHandler)
		{
			getServerPropertyCaller.CallAsync(new object[1] { name }, resultHandler, errorHandler);
		}

		public void IsEnableManualDeliveryZones(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			isEnableManualDeliveryZonesCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		public void IsEnableToCreateDeliveryWithoutCustomer(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			isEnableToCreateDeliveryWithoutCustomerCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		public void IsEnableToSaveDeliveryWithoutTerminal(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			isEnableToSaveDeliveryWithoutTerminalCaller.CallAsync(Array.Empty<object>(), resultHandler, errorHandler);
		}

		public void RefreshGroupProperties(ByValue<Group> valGroup, List<CookingPlaceType> deletedCpt, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, List<PointOfSale> deletedPos, List<ByValue<PointOfSale>> changedPos, List<ByValue<PointOfSale>> newPos, List<PointOfSale> restoredPos, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// The eight-element array is built exactly as in the CreateCall form. A change to the
			// argument order has to be made in all three RefreshGroupProperties methods and in the
			// constructor together.
			refreshGroupPropertiesCaller.CallAsync(new object[8] { valGroup, deletedCpt, changedCpt, newCpt, deletedPos, changedPos, newPos, restoredPos }, resultHandler, errorHandler);
		}

		public void RefreshSectionProperties(ByValue<RestaurantSection> valSection, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, List<Table> deletedTbl, List<ByValue<Table>> changedTbl, List<ByValue<Table>> newTbl, List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			// Same rule as the group refresh: the eight values, including the two adjacent bool
			// flags, must keep the constructor's order in all three RefreshSectionProperties
			// methods.
			refreshSectionPropertiesCaller.CallAsync(new object[8] { valSection, changedCpt, deletedTbl, changedTbl, newTbl, restoredTbl, waiterCanOpenOthersOrders, roundTablesInSectionSchema }, resultHandler, errorHandler);
		}

		public void RestoreGroup(Group group, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			restoreGroupCaller.CallAsync(new object[1] { group }, resultHandler, errorHandler);
		}

		public void RestoreRestaurantSection(RestaurantSection restaurantSection, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			restoreRestaurantSectionCaller.CallAsync(new object[1] { restaurantSection }, resultHandler, errorHandler);
		}

		public void SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setCostCorrectionSettingsCaller.CallAsync(new object[2] { isDistributeCostCorrections, costCorrectionCronExpression }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Action&lt;Guid?&gt; is the callback counterpart of the Guid? result type, so the handler
		/// must accept null.
		/// </summary>
		public void SetBrarovoImage(SavedImageRequest imageDto, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler)
		{
			setBrarovoImageCaller.CallAsync(new object[1] { imageDto }, resultHandler, errorHandler);
		}

		public void SetServerProperties(Dictionary<string, string> properties, bool applyImmediate, bool saveToFile, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Three values for three registrations: properties, then applyImmediate, then
			// saveToFile.
			setServerPropertiesCaller.CallAsync(new object[3] { properties, applyImmediate, saveToFile }, resultHandler, errorHandler);
		}

		public void SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Four values in registration order, the two flags last.
			setServerPropertyCaller.CallAsync(new object[4] { name, value, applyImmediate, saveToFile }, resultHandler, errorHandler);
		}

		public void SwapGroupMainTerminal(Group group, Terminal newMainTerminal, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			swapGroupMainTerminalCaller.CallAsync(new object[2] { group, newMainTerminal }, resultHandler, errorHandler);
		}

		public void UpdateCafeSetup(ByValue<CafeSetup> cafeSetup, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateCafeSetupCaller.CallAsync(new object[1] { cafeSetup }, resultHandler, errorHandler);
		}

		public void UpdateConception(ByValue<Conception> conception, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateConceptionCaller.CallAsync(new object[1] { conception }, resultHandler, errorHandler);
		}

		public void UpdateDeliveryAppearanceSettings(ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliveryAppearanceSettingsCaller.CallAsync(new object[1] { deliveryAppearanceSettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliveryConfirmationSettings(ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliveryConfirmationSettingsCaller.CallAsync(new object[1] { deliveryConfirmationSettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliveryRestrictions(ByValue<DeliveryRestrictions> deliveryRestrictions, ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliveryRestrictionsCaller.CallAsync(new object[2] { deliveryRestrictions, autoAssignSettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliverySettings(ByValue<DeliverySettings> deliverySettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliverySettingsCaller.CallAsync(new object[1] { deliverySettings }, resultHandler, errorHandler);
		}

		public void UpdateDeliverySmsSendingSettings(ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliverySmsSendingSettingsCaller.CallAsync(new object[1] { deliverySmsSendingSettings }, resultHandler, errorHandler);
		}

		public void UpdateErrorNotificationConfiguration(ByValue<NotificationConfiguration> config, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateErrorNotificationConfigurationCaller.CallAsync(new object[1] { config }, resultHandler, errorHandler);
		}

		public void UpdateFrontSessionsProperties(ByValue<FrontSessionsProperties> sessionsProperties, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateFrontSessionsPropertiesCaller.CallAsync(new object[1] { sessionsProperties }, resultHandler, errorHandler);
		}

		public void UpdateGroupLocation(List<ByValue<GroupLocation>> items, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateGroupLocationCaller.CallAsync(new object[1] { items }, resultHandler, errorHandler);
		}

		public void UpdateBraratroCard51Settings(ByValue<BraratroCard51Settings> braratroCard51Settings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateBraratroCard51SettingsCaller.CallAsync(new object[1] { braratroCard51Settings }, resultHandler, errorHandler);
		}

		public void UpdateLogisticsSettings(ByValue<LogisticsSettings> logisticsSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// This ends the callback form; the Task form below repeats each operation once more.
			updateLogisticsSettingsCaller.CallAsync(new object[1] { logisticsSettings }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task form: Call&lt;T&gt; gets the same argument array plus asyncState, an object passed
		/// through untouched by this class, and requestTimeout. The timeout defaults to
		/// default(TimeSpan?), which is null, so omitting it hands Call a null timeout rather than
		/// a zero one.
		/// </summary>
		public System.Threading.Tasks.Task<bool> AddGroup(ByValue<Group> group, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return addGroupCaller.Call<bool>(new object[1] { group }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> AddRestorauntSection(Guid? groupId, ByValue<RestaurantSection> restorauntSection, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return addRestorauntSectionCaller.Call<bool>(new object[2] { groupId, restorauntSection }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> ClearBrarovoImage(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The no-argument operations pass the shared empty array here too, with only
			// asyncState and the timeout added.
			return clearBrarovoImageCaller.Call<object>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> CreateAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return createAutoAdditionSettingsCaller.Call<object>(new object[2] { autoAdditionSettings, autoAdditionSettingsItem }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return deleteAutoAdditionSettingsCaller.Call<object>(new object[2] { autoAdditionSettings, autoAdditionSettingsItem }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> DeleteGroup(Group group, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return deleteGroupCaller.Call<bool>(new object[1] { group }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> DeleteSection(RestaurantSection section, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return deleteSectionCaller.Call<bool>(new object[1] { section }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> EditAutoAdditionSettings(ByValue<AutoAdditionSettings> autoAdditionSettings, AutoAdditionSettingsItem autoAdditionSettingsItem, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return editAutoAdditionSettingsCaller.Call<object>(new object[2] { autoAdditionSettings, autoAdditionSettingsItem }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<int> GetDeliveryListUpdateCooldownSec(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The Task result is typed int, as in the other forms of this operation.
			return getDeliveryListUpdateCooldownSecCaller.Call<int>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<string> GetDepartmentId(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getDepartmentIdCaller.Call<string>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<GroupServiceMode> GetMajorServiceMode(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getMajorServiceModeCaller.Call<GroupServiceMode>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<string> GetBrarovoImage(Guid? imageId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// A null imageId is boxed to a null element, as in the other two forms.
			return getBrarovoImageCaller.Call<string>(new object[1] { imageId }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<string> GetSavedServerProperty(string name, bool loadFromMemory, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getSavedServerPropertyCaller.Call<string>(new object[2] { name, loadFromMemory }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<Dictionary<string, string>> GetServerProperties(List<string> propertyNames, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getServerPropertiesCaller.Call<Dictionary<string, string>>(new object[1] { propertyNames }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<string> GetServerProperty(string name, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getServerPropertyCaller.Call<string>(new object[1] { name }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> IsEnableManualDeliveryZones(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return isEnableManualDeliveryZonesCaller.Call<bool>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> IsEnableToCreateDeliveryWithoutCustomer(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return isEnableToCreateDeliveryWithoutCustomerCaller.Call<bool>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> IsEnableToSaveDeliveryWithoutTerminal(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return isEnableToSaveDeliveryWithoutTerminalCaller.Call<bool>(Array.Empty<object>(), asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> RefreshGroupProperties(ByValue<Group> valGroup, List<CookingPlaceType> deletedCpt, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> newCpt, List<PointOfSale> deletedPos, List<ByValue<PointOfSale>> changedPos, List<ByValue<PointOfSale>> newPos, List<PointOfSale> restoredPos, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Same eight-value order as the other two RefreshGroupProperties methods; asyncState
			// and requestTimeout are passed after the array, not inside it.
			return refreshGroupPropertiesCaller.Call<bool>(new object[8] { valGroup, deletedCpt, changedCpt, newCpt, deletedPos, changedPos, newPos, restoredPos }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<bool> RefreshSectionProperties(ByValue<RestaurantSection> valSection, Dictionary<ByValue<CookingPlaceType>, CookingPlaceTypeSettings> changedCpt, List<Table> deletedTbl, List<ByValue<Table>> changedTbl, List<ByValue<Table>> newTbl, List<Table> restoredTbl, bool waiterCanOpenOthersOrders, bool roundTablesInSectionSchema, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Same eight-value order as the other RefreshSectionProperties methods, with the two
			// flags at indexes 6 and 7.
			return refreshSectionPropertiesCaller.Call<bool>(new object[8] { valSection, changedCpt, deletedTbl, changedTbl, newTbl, restoredTbl, waiterCanOpenOthersOrders, roundTablesInSectionSchema }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> RestoreGroup(Group group, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return restoreGroupCaller.Call<object>(new object[1] { group }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> RestoreRestaurantSection(RestaurantSection restaurantSection, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return restoreRestaurantSectionCaller.Call<object>(new object[1] { restaurantSection }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetCostCorrectionSettings(bool isDistributeCostCorrections, string costCorrectionCronExpression, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return setCostCorrectionSettingsCaller.Call<object>(new object[2] { isDistributeCostCorrections, costCorrectionCronExpression }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<Guid?> SetBrarovoImage(SavedImageRequest imageDto, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The Task result is Guid?, so awaiting it can yield null.
			return setBrarovoImageCaller.Call<Guid?>(new object[1] { imageDto }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetServerProperties(Dictionary<string, string> properties, bool applyImmediate, bool saveToFile, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// properties, applyImmediate, saveToFile: three values for three registrations.
			return setServerPropertiesCaller.Call<object>(new object[3] { properties, applyImmediate, saveToFile }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetServerProperty(string name, string value, bool applyImmediate, bool saveToFile, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// The four values match the four setServerProperty registrations, the flags at indexes
			// 2 and 3.
			return setServerPropertyCaller.Call<object>(new object[4] { name, value, applyImmediate, saveToFile }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SwapGroupMainTerminal(Group group, Terminal newMainTerminal, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return swapGroupMainTerminalCaller.Call<object>(new object[2] { group, newMainTerminal }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateCafeSetup(ByValue<CafeSetup> cafeSetup, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateCafeSetupCaller.Call<object>(new object[1] { cafeSetup }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateConception(ByValue<Conception> conception, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateConceptionCaller.Call<object>(new object[1] { conception }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateDeliveryAppearanceSettings(ByValue<DeliveryAppearanceSettings> deliveryAppearanceSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliveryAppearanceSettingsCaller.Call<object>(new object[1] { deliveryAppearanceSettings }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateDeliveryConfirmationSettings(ByValue<DeliveryConfirmationSettings> deliveryConfirmationSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliveryConfirmationSettingsCaller.Call<object>(new object[1] { deliveryConfirmationSettings }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateDeliveryRestrictions(ByValue<DeliveryRestrictions> deliveryRestrictions, ByValue<AutoAssignDeliveryTerminalSettings> autoAssignSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			// Restrictions first, auto-assign settings second, as in the constructor and the other
			// two forms.
			return updateDeliveryRestrictionsCaller.Call<object>(new object[2] { deliveryRestrictions, autoAssignSettings }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateDeliverySettings(ByValue<DeliverySettings> deliverySettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliverySettingsCaller.Call<object>(new object[1] { deliverySettings }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateDeliverySmsSendingSettings(ByValue<DeliverySmsSendingSettings> deliverySmsSendingSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateDeliverySmsSendingSettingsCaller.Call<object>(new object[1] { deliverySmsSendingSettings }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateErrorNotificationConfiguration(ByValue<NotificationConfiguration> config, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateErrorNotificationConfigurationCaller.Call<object>(new object[1] { config }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateFrontSessionsProperties(ByValue<FrontSessionsProperties> sessionsProperties, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateFrontSessionsPropertiesCaller.Call<object>(new object[1] { sessionsProperties }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateGroupLocation(List<ByValue<GroupLocation>> items, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateGroupLocationCaller.Call<object>(new object[1] { items }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateBraratroCard51Settings(ByValue<BraratroCard51Settings> braratroCard51Settings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateBraratroCard51SettingsCaller.Call<object>(new object[1] { braratroCard51Settings }, asyncState, requestTimeout);
		}

		/// <summary>
		/// This is the last operation. Each of the 39 operations appears once in each of the three
		/// forms, in the same order in each form.
		/// </summary>
		public System.Threading.Tasks.Task<object> UpdateLogisticsSettings(ByValue<LogisticsSettings> logisticsSettings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateLogisticsSettingsCaller.Call<object>(new object[1] { logisticsSettings }, asyncState, requestTimeout);
		}
	}
}
