/*
 * Holds a fixed catalog of well-known records. Each record is a shared, immutable object that
 * pairs a constant name with the name of an entity type, a system name and a fixed Guid. Static
 * field initializers build every instance when the type first initializes, before Parse, VALUES or
 * any field can be read, and no instance is created afterwards. Parse turns a constant name back
 * into its instance, VALUES hands out all of them as a fresh array, and the read-only properties
 * expose the four stored values. Because ToString and _Value return the constant name, text
 * produced from one entry can be stored and later resolved with Parse.
 */
using System;
using System.Data.Linq;
using Brarovo.Framework.Data;
namespace Brarovo.Data
{
    /// <summary>
    /// A closed set of well-known entries, modelled as a class with static instances rather than a
    /// C# enum so each entry can carry its data-class name, system name and fixed Guid. Adding an
    /// entry takes three matching edits: the static field, a case in Parse and a slot in VALUES. An
    /// entry missing from Parse cannot be looked up by name, and one missing from VALUES is left
    /// out of any listing.
    /// </summary>
    [DataClass("PredefinedGuids")]
    [EnumClass]
    public class PredefinedGuids
    {
        /// <summary>
        /// Name of the data-entity type this entry's Guid belongs to, such as "User" or
        /// "ProductGroup". Several entries share the same data-class name.
        /// </summary>
        private readonly string dataClassName;
        /// <summary>
        /// Not a key: it is often the empty string, and the same text appears under different data
        /// classes ("roundingDown" under ServiceFee, Product and ServiceFeeDiscountType) and even
        /// twice under the same one. Look entries up by _Value or Id instead.
        /// </summary>
        private readonly string systemName;
        /// <summary>
        /// Fixed identifier of the entity. It is parsed once when the type initializes, so a
        /// malformed literal in any field would make the whole type fail to load with a
        /// TypeInitializationException.
        /// </summary>
        private readonly Guid id;

        /// <summary>
        /// The constant's own name, which equals the field name. Parse matches on it and ToString
        /// returns it.
        /// </summary>
        private readonly String __value;

        /// <summary>
        /// Private, so the static fields below are the only instances that can exist. Because
        /// Equals is not overridden, comparing entries relies on reference identity, which holds
        /// only because of this.
        /// </summary>
        private PredefinedGuids(String __value, string dataClassName, string systemName, Guid id)
        {
            // The four assignments copy the arguments unchanged, with no checks. Nothing here
            // rejects a null or empty string or a duplicate Guid, so every rule about these values
            // holds only because each static field below passes string literals and a parsed Guid.
            // All four fields are readonly, so an entry never changes once this constructor
            // returns, which is what lets the same instances be shared by every caller.
            this.__value = __value;
            // The data-class name is the second argument and the system name the third. Both are
            // strings, so swapping them in a new field would compile silently and exchange what
            // DataClassName and SystemName return.
            this.dataClassName = dataClassName;
            // Entries with identical text here, such as the two PaymentType entries, still get
            // separate objects, so equal SystemName values say nothing about whether two entries
            // are the same one.
            this.systemName = systemName;
            // Guid is a value type, so the entry keeps its own copy of the parsed value and
            // nothing done to the caller's argument afterwards can reach it.
            this.id = id;
        }

        /// <summary>
        /// Maps a constant name back to its shared static instance. The match is exact and
        /// case-sensitive, so "user_admin" or a name with surrounding spaces is rejected. Any
        /// unknown name throws ArgumentException rather than returning null. A null argument also
        /// falls through to the default branch and throws, with nothing appended after the colon in
        /// the message.
        /// </summary>
        public static PredefinedGuids Parse(string value)
        {
            // Each case label must equal the first constructor argument of its field, so that
            // Parse(x.ToString()) returns x for every entry.
            switch (value)
            {
               // This is the first case, and DB_LOCK_GLOBAL is also the first field and the first
               // slot in VALUES; its entry carries data class DBLock and system name global. A C#
               // switch on a string compares with ordinal, case-sensitive equality, and every
               // label is distinct, so the order of the cases has no effect on which one matches.
               case "DB_LOCK_GLOBAL" : return DB_LOCK_GLOBAL;
               // This entry and the two in the next cases are each the only member of their data
               // class and carry an empty system name, so code that needs them has to go through
               // Parse, the static field or Id, since SystemName gives nothing to search by.
               case "ORDER_CUSTOMER_PERSISTENT_BUFFER" : return ORDER_CUSTOMER_PERSISTENT_BUFFER;
               case "SERVER_UPGRADE_STATE" : return SERVER_UPGRADE_STATE;
               case "SERVER_UPGRADE_SETTINGS" : return SERVER_UPGRADE_SETTINGS;
               // The three profit-and-loss cases all resolve to entries of data class
               // BudgetPlanItemAccount, told apart by their system names. The system name of
               // PROFIT_AND_LOSS_BUDGET_NODE ends in _income rather than repeating its constant
               // name, so neither naming scheme can be derived from the other.
               case "PROFIT_AND_LOSS_BUDGET_NODE" : return PROFIT_AND_LOSS_BUDGET_NODE;
               case "PROFIT_AND_LOSS_NET_INCOME_NODE" : return PROFIT_AND_LOSS_NET_INCOME_NODE;
               // PROFIT_AND_LOSS_SELF_COST_NODE stores a system name ending in cost_of_goods_sold,
               // which is again not a transformation of the constant name, so a text search for
               // one spelling will not find the other.
               case "PROFIT_AND_LOSS_SELF_COST_NODE" : return PROFIT_AND_LOSS_SELF_COST_NODE;
               // For this entry the system name is the constant name itself, as it also is for
               // NO_CONCEPTION and NOTICES_STATE. For these three, Parse(e.SystemName) returns e;
               // for the other entries that call throws, because their system names are not
               // constant names.
               case "PUSH_REPLICATION_CURRENT_VERSION_NODE" : return PUSH_REPLICATION_CURRENT_VERSION_NODE;
               case "NO_CONCEPTION" : return NO_CONCEPTION;
               // ROLE_ADMIN is the only entry of data class Role. Its system name, ADM, is not the
               // lower-case form of its constant name.
               case "ROLE_ADMIN" : return ROLE_ADMIN;
               // The cases from USER_SYSTEM through USER_AUTOMATIC_OPERATIONS are the twelve
               // entries of data class User. USER_SYSTEM carries system name system and USER_ADMIN
               // carries admin, but the others use camel- or Pascal-case names such as
               // SystemIntegrationUser, so no single rule maps these constant names to their
               // system names.
               case "USER_SYSTEM" : return USER_SYSTEM;
               case "USER_ADMIN" : return USER_ADMIN;
               case "USER_SYSTEM_INTEGRATION" : return USER_SYSTEM_INTEGRATION;
               case "USER_SYSTEM_REMOTE" : return USER_SYSTEM_REMOTE;
               case "USER_DELIVERY" : return USER_DELIVERY;
               case "USER_TRANSPORT" : return USER_TRANSPORT;
               case "USER_API_IMPORT" : return USER_API_IMPORT;
               case "USER_BRARATRO" : return USER_BRARATRO;
               // The constant name here and the stored system name of its entry do not share a
               // stem, so both spellings must be searched when tracing where this user is
               // referenced.
               case "USER_IIKOMINI" : return USER_IIKOMINI;
               case "USER_PLUGIN_DEFAULT" : return USER_PLUGIN_DEFAULT;
               // USER_SUPPLIER_SHOP is the only User entry with an empty system name, so code that
               // picks a User entry by system name cannot reach it.
               case "USER_SUPPLIER_SHOP" : return USER_SUPPLIER_SHOP;
               case "USER_AUTOMATIC_OPERATIONS" : return USER_AUTOMATIC_OPERATIONS;
               // The five PaymentMethod cases resolve to entries with camel-case system names:
               // cash, nonCash, prePay, postPay and consideration. Because the match is
               // case-sensitive, passing any of these system names to Parse throws; only the
               // upper-case constant names resolve.
               case "PAYMENT_METHOD_CASH" : return PAYMENT_METHOD_CASH;
               case "PAYMENT_METHOD_NONCASH" : return PAYMENT_METHOD_NONCASH;
               case "PAYMENT_METHOD_PREPAY" : return PAYMENT_METHOD_PREPAY;
               case "PAYMENT_METHOD_POSTPAY" : return PAYMENT_METHOD_POSTPAY;
               case "PAYMENT_METHOD_CONSIDERATION" : return PAYMENT_METHOD_CONSIDERATION;
               // PAYMENT_TYPE_CASH and the next case both hold data class PaymentType and the same
               // system name, which is also the system name of COOKING_PLACE_TYPE_BAR. Within
               // PaymentType only the Guid or the constant name tells the two apart, so a lookup
               // keyed on DataClassName plus SystemName finds two entries here.
               case "PAYMENT_TYPE_CASH" : return PAYMENT_TYPE_CASH;
               case "PAYMENT_TYPE_INCOMING_RETURNED_INVOICE" : return PAYMENT_TYPE_INCOMING_RETURNED_INVOICE;
               // The three DiscountCardType cases include DISCOUNT_TYPE_COMBO, whose constant name
               // starts with DISCOUNT_TYPE although its data class is DiscountCardType. Grouping
               // entries by constant-name prefix would misplace it, while grouping by
               // DataClassName does not.
               case "DISCOUNT_CARD_TYPE_BRARATRO_NET" : return DISCOUNT_CARD_TYPE_BRARATRO_NET;
               // This constant is spelled CARD5 with no underscore, while the PaymentSystem
               // constant further down is spelled CARD_5, and Parse needs the exact spelling of
               // each. Their stored system names, by contrast, are the same text under two
               // different data classes.
               case "DISCOUNT_CARD_TYPE_BRARATRO_CARD5" : return DISCOUNT_CARD_TYPE_BRARATRO_CARD5;
               case "DISCOUNT_TYPE_COMBO" : return DISCOUNT_TYPE_COMBO;
               // The two PaymentSystem cases differ only in the trailing 51 or 5 of their constant
               // names. The CARD_51 entry matches the settings entry in a later case only by name;
               // nothing in this class links the two objects.
               case "PAYMENT_SYSTEM_BRARATRO_CARD_51" : return PAYMENT_SYSTEM_BRARATRO_CARD_51;
               case "PAYMENT_SYSTEM_BRARATRO_CARD_5" : return PAYMENT_SYSTEM_BRARATRO_CARD_5;
               // The prefix of this constant name differs from the stem of its own data-class and
               // system names, so this is another case where the constant name cannot be rebuilt
               // from the stored names.
               case "IIKOCARD51_SETTINGS" : return IIKOCARD51_SETTINGS;
               // CHAIN_CONNECTION_SETTINGS and UOC_REPLICATION_STATE are each the only entry of
               // their data class, and each carries a lower-case or camel-case system name.
               case "CHAIN_CONNECTION_SETTINGS" : return CHAIN_CONNECTION_SETTINGS;
               case "UOC_REPLICATION_STATE" : return UOC_REPLICATION_STATE;
               // The four EdiSystem cases keep the _GUID suffix as part of the constant name, so
               // Parse requires it: EDI_SYSTEM_INTERNAL matches no case and throws. Their system
               // names end in EdiSystem instead, for example InternalEdiSystem.
               case "EDI_SYSTEM_INTERNAL_GUID" : return EDI_SYSTEM_INTERNAL_GUID;
               case "EDI_SYSTEM_KONTUR_GUID" : return EDI_SYSTEM_KONTUR_GUID;
               case "EDI_SYSTEM_EXTERNAL_API_GUID" : return EDI_SYSTEM_EXTERNAL_API_GUID;
               case "EDI_SYSTEM_UNSPECIFIED_API_GUID" : return EDI_SYSTEM_UNSPECIFIED_API_GUID;
               // The six AccountingCategory cases all resolve to entries with an empty system
               // name. Within that data class the entries differ only in Guid and constant name,
               // so code choosing among them must use Parse, the static fields or Id.
               case "ACCOUNTING_CATEGORY_GOODS" : return ACCOUNTING_CATEGORY_GOODS;
               // ACCOUNTING_CATEGORY_FOOD belongs to AccountingCategory and is a different object,
               // with a different Guid, from PRODUCT_CATEGORY_FOOD further down, which belongs to
               // ProductCategory. The words in the two names match, but the entries do not.
               case "ACCOUNTING_CATEGORY_FOOD" : return ACCOUNTING_CATEGORY_FOOD;
               case "ACCOUNTING_CATEGORY_DRINKS" : return ACCOUNTING_CATEGORY_DRINKS;
               // ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS has no counterpart under ProductCategory,
               // which in this class has only a food entry and a drinks entry.
               case "ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS" : return ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS;
               case "ACCOUNTING_CATEGORY_SERVICES" : return ACCOUNTING_CATEGORY_SERVICES;
               case "ACCOUNTING_CATEGORY_OTHER" : return ACCOUNTING_CATEGORY_OTHER;
               // DISCOUNT_SERVICE_GROUP_GUID resolves to a ProductGroup entry whose system name is
               // serviceFee, although its constant name starts with DISCOUNT. ServiceFee is also
               // the data class of the next two cases, so the same word serves as a system name
               // here and as a data-class name there.
               case "DISCOUNT_SERVICE_GROUP_GUID" : return DISCOUNT_SERVICE_GROUP_GUID;
               // The six rounding cases form three pairs, one pair per data class: ServiceFee,
               // Product and ServiceFeeDiscountType. Each pair uses the same two system names,
               // roundingDown and roundingPricePerUnit, so SystemName alone matches three entries.
               // Adding the data class narrows it to one: data class Product with system name
               // roundingDown is only PRODUCT_ROUNDING_DOWN_GUID.
               case "SERVICE_FEE_ROUNDING_DOWN_GUID" : return SERVICE_FEE_ROUNDING_DOWN_GUID;
               case "SERVICE_FEE_ROUNDING_PRICE_PER_UNIT_GUID" : return SERVICE_FEE_ROUNDING_PRICE_PER_UNIT_GUID;
               case "PRODUCT_ROUNDING_DOWN_GUID" : return PRODUCT_ROUNDING_DOWN_GUID;
               case "PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID" : return PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID;
               // DISCOUNT_TYPE_ROUNDING_DOWN_GUID and the three cases after it belong to
               // ServiceFeeDiscountType, not to DiscountCardType like DISCOUNT_TYPE_COMBO above,
               // despite the shared DISCOUNT_TYPE prefix.
               case "DISCOUNT_TYPE_ROUNDING_DOWN_GUID" : return DISCOUNT_TYPE_ROUNDING_DOWN_GUID;
               case "DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID" : return DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID;
               // The two correction entries are the only ServiceFeeDiscountType entries whose
               // system names appear under no other data class.
               case "DISCOUNT_TYPE_CORRECTION_DOWN_GUID" : return DISCOUNT_TYPE_CORRECTION_DOWN_GUID;
               case "DISCOUNT_TYPE_CORRECTION_UP_GUID" : return DISCOUNT_TYPE_CORRECTION_UP_GUID;
               // Both CashFlowCategory cases resolve to entries with an empty system name, so
               // within that data class they differ only in Guid and constant name.
               case "CASHFLOW_CATEGORY_PREPAY_GUID" : return CASHFLOW_CATEGORY_PREPAY_GUID;
               case "CASHFLOW_CATEGORY_GAIN_GUID" : return CASHFLOW_CATEGORY_GAIN_GUID;
               case "NOTICES_STATE" : return NOTICES_STATE;
               // This ProductGroup case and PRODUCT_OPEN_PRICE in the next case carry the same
               // system name under two data classes, ProductGroup and Product. The system name of
               // PRODUCT_OPEN_PRICE is not formed from its constant name, so it cannot be derived
               // from it.
               case "PRODUCT_GROUP_EVOTOR" : return PRODUCT_GROUP_EVOTOR;
               case "PRODUCT_OPEN_PRICE" : return PRODUCT_OPEN_PRICE;
               // COOKING_PLACE_TYPE_BAR is the only CookingPlaceType entry. Its system name is the
               // same text held by the two PaymentType entries above, so system names also repeat
               // across unrelated data classes.
               case "COOKING_PLACE_TYPE_BAR" : return COOKING_PLACE_TYPE_BAR;
               // The two ProductCategory cases resolve to entries with empty system names. They
               // are separate from the AccountingCategory food and drinks entries and have their
               // own Guids.
               case "PRODUCT_CATEGORY_FOOD" : return PRODUCT_CATEGORY_FOOD;
               case "PRODUCT_CATEGORY_DRINKS" : return PRODUCT_CATEGORY_DRINKS;
               // The thirteen ProductItemCategory cases resolve to entries whose system names are
               // the strings 1 to 13, in declaration order. These are text, not numbers: sorting
               // the entries by SystemName with an ordinal string comparison gives 1, 10, 11, 12,
               // 13, 2, 3 and so on, so numeric order needs int.Parse on each value first.
               case "PRODUCT_ITEM_CATEGORY_GOODS" : return PRODUCT_ITEM_CATEGORY_GOODS;
               case "PRODUCT_ITEM_CATEGORY_EXCISE_GOODS" : return PRODUCT_ITEM_CATEGORY_EXCISE_GOODS;
               case "PRODUCT_ITEM_CATEGORY_WORK" : return PRODUCT_ITEM_CATEGORY_WORK;
               case "PRODUCT_ITEM_CATEGORY_SERVICE" : return PRODUCT_ITEM_CATEGORY_SERVICE;
               case "PRODUCT_ITEM_CATEGORY_GAMBLING_BET" : return PRODUCT_ITEM_CATEGORY_GAMBLING_BET;
               // This constant is spelled GAMBLE_WIN, while the earlier bet constant says
               // GAMBLING_BET. Parse needs each spelling exactly, so
               // PRODUCT_ITEM_CATEGORY_GAMBLING_WIN throws ArgumentException.
               case "PRODUCT_ITEM_CATEGORY_GAMBLE_WIN" : return PRODUCT_ITEM_CATEGORY_GAMBLE_WIN;
               case "PRODUCT_ITEM_CATEGORY_LOTTERY_BET" : return PRODUCT_ITEM_CATEGORY_LOTTERY_BET;
               case "PRODUCT_ITEM_CATEGORY_LOTTERY_WIN" : return PRODUCT_ITEM_CATEGORY_LOTTERY_WIN;
               case "PRODUCT_ITEM_CATEGORY_RID" : return PRODUCT_ITEM_CATEGORY_RID;
               // PRODUCT_ITEM_CATEGORY_PAYMENT holds system name 10, the first two-character value
               // in the sequence, which is why an ordinal text sort places this entry directly
               // after the one holding 1.
               case "PRODUCT_ITEM_CATEGORY_PAYMENT" : return PRODUCT_ITEM_CATEGORY_PAYMENT;
               case "PRODUCT_ITEM_CATEGORY_AGENT_FEE" : return PRODUCT_ITEM_CATEGORY_AGENT_FEE;
               case "PRODUCT_ITEM_CATEGORY_COMBINED" : return PRODUCT_ITEM_CATEGORY_COMBINED;
               // PRODUCT_ITEM_CATEGORY_OTHER holds system name 13, the highest in its sequence.
               // The same string 13 is also the system name of ALLERGEN_GROUP_13_SOYBEANS, so the
               // numeric system names repeat across these two data classes.
               case "PRODUCT_ITEM_CATEGORY_OTHER" : return PRODUCT_ITEM_CATEGORY_OTHER;
               // PRODUCT_SCALE_STANDARD and the two ProductSize cases that follow all have empty
               // system names, so the two sizes differ only in Guid and constant name.
               case "PRODUCT_SCALE_STANDARD" : return PRODUCT_SCALE_STANDARD;
               case "PRODUCT_SIZE_BIG" : return PRODUCT_SIZE_BIG;
               case "PRODUCT_SIZE_SMALL" : return PRODUCT_SIZE_SMALL;
               // The four OuterEconomicActivityNomenclatureCode cases store system names made of
               // digit groups separated by single spaces. Each constant name is the prefix
               // OUTER_ECONOMIC_ACTIVITY_CODE_ followed by the same groups joined with
               // underscores, so system name 2402 10 000 0 belongs to
               // OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0. An equality test against SystemName
               // fails for the same digits written without spaces.
               case "OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0" : return OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0;
               case "OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_100_0" : return OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_100_0;
               case "OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_900_0" : return OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_900_0;
               case "OUTER_ECONOMIC_ACTIVITY_CODE_2402_90_000_0" : return OUTER_ECONOMIC_ACTIVITY_CODE_2402_90_000_0;
               // The fourteen AllergenGroup cases resolve to entries whose system name is the
               // number embedded in the constant name, stored as text: ALLERGEN_GROUP_7_MILK holds
               // 7. The strings 1 to 13 are also ProductItemCategory system names, so matching on
               // these numbers needs DataClassName checked as well.
               case "ALLERGEN_GROUP_1_CELERY" : return ALLERGEN_GROUP_1_CELERY;
               case "ALLERGEN_GROUP_2_CEREALS" : return ALLERGEN_GROUP_2_CEREALS;
               case "ALLERGEN_GROUP_3_CRUSTACEANS" : return ALLERGEN_GROUP_3_CRUSTACEANS;
               case "ALLERGEN_GROUP_4_EGGS" : return ALLERGEN_GROUP_4_EGGS;
               case "ALLERGEN_GROUP_5_FISH" : return ALLERGEN_GROUP_5_FISH;
               case "ALLERGEN_GROUP_6_LUPIN" : return ALLERGEN_GROUP_6_LUPIN;
               case "ALLERGEN_GROUP_7_MILK" : return ALLERGEN_GROUP_7_MILK;
               case "ALLERGEN_GROUP_8_MOLLUSCS" : return ALLERGEN_GROUP_8_MOLLUSCS;
               case "ALLERGEN_GROUP_9_MUSTARD" : return ALLERGEN_GROUP_9_MUSTARD;
               // From ALLERGEN_GROUP_10_TREENUTS onward the system names have two characters, so
               // an ordinal string sort places 10 through 14 between 1 and 2.
               case "ALLERGEN_GROUP_10_TREENUTS" : return ALLERGEN_GROUP_10_TREENUTS;
               case "ALLERGEN_GROUP_11_PEANUTS" : return ALLERGEN_GROUP_11_PEANUTS;
               case "ALLERGEN_GROUP_12_SESAMESEEDS" : return ALLERGEN_GROUP_12_SESAMESEEDS;
               case "ALLERGEN_GROUP_13_SOYBEANS" : return ALLERGEN_GROUP_13_SOYBEANS;
               // This constant name runs its words together as SULPHURDIOXIDEANDSULPHITES, with no
               // separators, and Parse accepts only that exact form.
               case "ALLERGEN_GROUP_14_SULPHURDIOXIDEANDSULPHITES" : return ALLERGEN_GROUP_14_SULPHURDIOXIDEANDSULPHITES;
               // The six NutritionComponent cases resolve to entries with distinct camel-case
               // system names such as protein and saturatedFat, so within this data class
               // SystemName does pick out exactly one entry.
               case "NUTRITION_COMPONENT_PROTEIN" : return NUTRITION_COMPONENT_PROTEIN;
               case "NUTRITION_COMPONENT_FAT" : return NUTRITION_COMPONENT_FAT;
               case "NUTRITION_COMPONENT_CARBOHYDRATE" : return NUTRITION_COMPONENT_CARBOHYDRATE;
               case "NUTRITION_COMPONENT_SATURATED_FAT" : return NUTRITION_COMPONENT_SATURATED_FAT;
               case "NUTRITION_COMPONENT_SODIUM" : return NUTRITION_COMPONENT_SODIUM;
               case "NUTRITION_COMPONENT_SUGAR" : return NUTRITION_COMPONENT_SUGAR;
               // DELIVERY_APPEARANCE_SETTINGS is the only DeliveryAppearanceSettings entry and has
               // an empty system name.
               case "DELIVERY_APPEARANCE_SETTINGS" : return DELIVERY_APPEARANCE_SETTINGS;
               // The three DeliveryCancelCause cases map to the system names default, moveDelivery
               // and eSDeletedDelivery. The last two add a Delivery suffix that the constant names
               // lack, and none is upper case, so passing any of them to Parse throws.
               case "DELIVERY_CANCEL_CAUSE_DEFAULT" : return DELIVERY_CANCEL_CAUSE_DEFAULT;
               case "DELIVERY_CANCEL_CAUSE_MOVE" : return DELIVERY_CANCEL_CAUSE_MOVE;
               case "DELIVERY_CANCEL_CAUSE_ES_DELETED" : return DELIVERY_CANCEL_CAUSE_ES_DELETED;
               // EMPTY_STREET_ID is the last case, the last field and the last slot in VALUES, and
               // it is the only entry of data class Address. Its system name, EmptyStreetId, is
               // the Pascal-case form of the constant name.
               case "EMPTY_STREET_ID" : return EMPTY_STREET_ID;
               
                // Rejecting unknown names here means callers never receive null from Parse.
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Lists every entry in declaration order, which matches the order of the cases in Parse.
        /// </summary>
        public static PredefinedGuids[] VALUES
        {
            // A new array is allocated on every call. Callers may reorder or overwrite their copy
            // without affecting the shared entries, but calling this in a tight loop allocates
            // each time. This runs only after type initialization, so none of these fields is null
            // here.
            get { return new PredefinedGuids[]{DB_LOCK_GLOBAL,ORDER_CUSTOMER_PERSISTENT_BUFFER,SERVER_UPGRADE_STATE,SERVER_UPGRADE_SETTINGS,PROFIT_AND_LOSS_BUDGET_NODE,PROFIT_AND_LOSS_NET_INCOME_NODE,PROFIT_AND_LOSS_SELF_COST_NODE,PUSH_REPLICATION_CURRENT_VERSION_NODE,NO_CONCEPTION,ROLE_ADMIN,USER_SYSTEM,USER_ADMIN,USER_SYSTEM_INTEGRATION,USER_SYSTEM_REMOTE,USER_DELIVERY,USER_TRANSPORT,USER_API_IMPORT,USER_BRARATRO,USER_IIKOMINI,USER_PLUGIN_DEFAULT,USER_SUPPLIER_SHOP,USER_AUTOMATIC_OPERATIONS,PAYMENT_METHOD_CASH,PAYMENT_METHOD_NONCASH,PAYMENT_METHOD_PREPAY,PAYMENT_METHOD_POSTPAY,PAYMENT_METHOD_CONSIDERATION,PAYMENT_TYPE_CASH,PAYMENT_TYPE_INCOMING_RETURNED_INVOICE,DISCOUNT_CARD_TYPE_BRARATRO_NET,DISCOUNT_CARD_TYPE_BRARATRO_CARD5,DISCOUNT_TYPE_COMBO,PAYMENT_SYSTEM_BRARATRO_CARD_51,PAYMENT_SYSTEM_BRARATRO_CARD_5,IIKOCARD51_SETTINGS,CHAIN_CONNECTION_SETTINGS,UOC_REPLICATION_STATE,EDI_SYSTEM_INTERNAL_GUID,EDI_SYSTEM_KONTUR_GUID,EDI_SYSTEM_EXTERNAL_API_GUID,EDI_SYSTEM_UNSPECIFIED_API_GUID,ACCOUNTING_CATEGORY_GOODS,ACCOUNTING_CATEGORY_FOOD,ACCOUNTING_CATEGORY_DRINKS,ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS,ACCOUNTING_CATEGORY_SERVICES,ACCOUNTING_CATEGORY_OTHER,DISCOUNT_SERVICE_GROUP_GUID,SERVICE_FEE_ROUNDING_DOWN_GUID,SERVICE_FEE_ROUNDING_PRICE_PER_UNIT_GUID,PRODUCT_ROUNDING_DOWN_GUID,PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID,DISCOUNT_TYPE_ROUNDING_DOWN_GUID,DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID,DISCOUNT_TYPE_CORRECTION_DOWN_GUID,DISCOUNT_TYPE_CORRECTION_UP_GUID,CASHFLOW_CATEGORY_PREPAY_GUID,CASHFLOW_CATEGORY_GAIN_GUID,NOTICES_STATE,PRODUCT_GROUP_EVOTOR,PRODUCT_OPEN_PRICE,COOKING_PLACE_TYPE_BAR,PRODUCT_CATEGORY_FOOD,PRODUCT_CATEGORY_DRINKS,PRODUCT_ITEM_CATEGORY_GOODS,PRODUCT_ITEM_CATEGORY_EXCISE_GOODS,PRODUCT_ITEM_CATEGORY_WORK,PRODUCT_ITEM_CATEGORY_SERVICE,PRODUCT_ITEM_CATEGORY_GAMBLING_BET,PRODUCT_ITEM_CATEGORY_GAMBLE_WIN,PRODUCT_ITEM_CATEGORY_LOTTERY_BET,PRODUCT_ITEM_CATEGORY_LOTTERY_WIN,PRODUCT_ITEM_CATEGORY_RID,PRODUCT_ITEM_CATEGORY_PAYMENT,PRODUCT_ITEM_CATEGORY_AGENT_FEE,PRODUCT_ITEM_CATEGORY_COMBINED,PRODUCT_ITEM_CATEGORY_OTHER,PRODUCT_SCALE_STANDARD,PRODUCT_SIZE_BIG,PRODUCT_SIZE_SMALL,OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0,OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_100_0,OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_900_0,OUTER_ECONOMIC_ACTIVITY_CODE_2402_90_000_0,ALLERGEN_GROUP_1_CELERY,ALLERGEN_GROUP_2_CEREALS,ALLERGEN_GROUP_3_CRUSTACEANS,ALLERGEN_GROUP_4_EGGS,ALLERGEN_GROUP_5_FISH,ALLERGEN_GROUP_6_LUPIN,ALLERGEN_GROUP_7_MILK,ALLERGEN_GROUP_8_MOLLUSCS,ALLERGEN_GROUP_9_MUSTARD,ALLERGEN_GROUP_10_TREENUTS,ALLERGEN_GROUP_11_PEANUTS,ALLERGEN_GROUP_12_SESAMESEEDS,ALLERGEN_GROUP_13_SOYBEANS,ALLERGEN_GROUP_14_SULPHURDIOXIDEANDSULPHITES,NUTRITION_COMPONENT_PROTEIN,NUTRITION_COMPONENT_FAT,NUTRITION_COMPONENT_CARBOHYDRATE,NUTRITION_COMPONENT_SATURATED_FAT,NUTRITION_COMPONENT_SODIUM,NUTRITION_COMPONENT_SUGAR,DELIVERY_APPEARANCE_SETTINGS,DELIVERY_CANCEL_CAUSE_DEFAULT,DELIVERY_CANCEL_CAUSE_MOVE,DELIVERY_CANCEL_CAUSE_ES_DELETED,EMPTY_STREET_ID}; }
        }

        /// <summary>
        /// Same text as ToString. Exposed as a property for code that reads the constant name
        /// through a property.
        /// </summary>
        public string _Value
        {
            // Reads the same readonly field as ToString, so _Value and ToString return the
            // identical string object for any entry.
            get { return this.__value; }
        }

        /// <summary>
        /// Returns the constant name rather than the Guid or the system name, so the result can be
        /// fed straight back into Parse.
        /// </summary>
        public override string ToString()
        {
            // For ROLE_ADMIN this returns ROLE_ADMIN, not ADM and not the Guid text, so string
            // concatenation or logging of an entry shows the constant name. Id.ToString() gives
            // the Guid text instead.
            return this.__value;
        }

        /// <summary>
        /// Pair this with Id to identify an entity of a given type. SystemName cannot be used for
        /// that because it repeats across entries.
        /// </summary>
        public string DataClassName
        {
            // Returns the second constructor argument. Twelve entries return User and six return
            // AccountingCategory, so this value groups entries rather than singling one out.
            get { return this.dataClassName; }
        }

        /// <summary>
        /// May be the empty string, for example for USER_SUPPLIER_SHOP or the accounting
        /// categories. Callers should not treat an empty value as a missing entry.
        /// </summary>
        public string SystemName
        {
            // Returns the third constructor argument as stored. For ALLERGEN_GROUP_1_CELERY and
            // PRODUCT_ITEM_CATEGORY_GOODS it is the same string, 1.
            get { return this.systemName; }
        }

        /// <summary>
        /// The value stored with the entity. Changing a Guid here breaks the link to records
        /// already saved under the old value.
        /// </summary>
        public Guid Id
        {
            // Guid is a struct, so each read hands the caller a copy, and changing that copy
            // leaves this entry untouched. The class offers no lookup from Guid to entry; finding
            // the entry for a stored Guid means scanning VALUES and comparing Id with ==.
            get { return this.id; }
        }

        /// <summary>DB_LOCK_GLOBAL</summary>
        public static readonly PredefinedGuids DB_LOCK_GLOBAL = new PredefinedGuids("DB_LOCK_GLOBAL", "DBLock", "global", Guid.Parse("d83eef23-612d-7c57-9c1f-da7f6fa5eed4"));
        /// <summary>ORDER_CUSTOMER_PERSISTENT_BUFFER</summary>
        public static readonly PredefinedGuids ORDER_CUSTOMER_PERSISTENT_BUFFER = new PredefinedGuids("ORDER_CUSTOMER_PERSISTENT_BUFFER", "OrderCustomerPersistentBuffer", "", Guid.Parse("2c49ce12-0a94-3174-91fd-fb41519bf8fc"));
        /// <summary>SERVER_UPGRADE_STATE</summary>
        public static readonly PredefinedGuids SERVER_UPGRADE_STATE = new PredefinedGuids("SERVER_UPGRADE_STATE", "ServerUpgradeState", "", Guid.Parse("4e97be1d-09bf-21ab-6ae2-36cafd99f836"));
        /// <summary>SERVER_UPGRADE_SETTINGS</summary>
        public static readonly PredefinedGuids SERVER_UPGRADE_SETTINGS = new PredefinedGuids("SERVER_UPGRADE_SETTINGS", "ServerUpgradeSettings", "", Guid.Parse("f7f8f72b-19e6-5e06-75ad-9034dc181e49"));
        /// <summary>PROFIT_AND_LOSS_BUDGET_NODE</summary>
        public static readonly PredefinedGuids PROFIT_AND_LOSS_BUDGET_NODE = new PredefinedGuids("PROFIT_AND_LOSS_BUDGET_NODE", "BudgetPlanItemAccount", "ProfitAndLossReport_income", Guid.Parse("62fb5f22-22f3-00bf-10ef-2d271114794e"));
        /// <summary>PROFIT_AND_LOSS_NET_INCOME_NODE</summary>
        public static readonly PredefinedGuids PROFIT_AND_LOSS_NET_INCOME_NODE = new PredefinedGuids("PROFIT_AND_LOSS_NET_INCOME_NODE", "BudgetPlanItemAccount", "ProfitAndLossReport_net_income", Guid.Parse("b5ae200a-18e1-9771-9b87-93f73c831eb2"));
        /// <summary>PROFIT_AND_LOSS_SELF_COST_NODE</summary>
        public static readonly PredefinedGuids PROFIT_AND_LOSS_SELF_COST_NODE = new PredefinedGuids("PROFIT_AND_LOSS_SELF_COST_NODE", "BudgetPlanItemAccount", "ProfitAndLossReport_cost_of_goods_sold", Guid.Parse("43ca4fe3-df03-5edb-653f-52198be3e93f"));
        /// <summary>PUSH_REPLICATION_CURRENT_VERSION_NODE</summary>
        public static readonly PredefinedGuids PUSH_REPLICATION_CURRENT_VERSION_NODE = new PredefinedGuids("PUSH_REPLICATION_CURRENT_VERSION_NODE", "ServerNode", "PUSH_REPLICATION_CURRENT_VERSION_NODE", Guid.Parse("2f71a55b-7fe2-1c59-31ac-6e739266a5f9"));
        /// <summary>NO_CONCEPTION</summary>
        public static readonly PredefinedGuids NO_CONCEPTION = new PredefinedGuids("NO_CONCEPTION", "Conception", "NO_CONCEPTION", Guid.Parse("2609b25f-2180-bf98-5c1c-967664eea837"));
        /// <summary>ROLE_ADMIN</summary>
        public static readonly PredefinedGuids ROLE_ADMIN = new PredefinedGuids("ROLE_ADMIN", "Role", "ADM", Guid.Parse("96e9fd57-67e7-7beb-b97a-9537d1c2afe7"));
        /// <summary>USER_SYSTEM</summary>
        public static readonly PredefinedGuids USER_SYSTEM = new PredefinedGuids("USER_SYSTEM", "User", "system", Guid.Parse("6207ef94-1a40-bf65-d3f5-3d241defd583"));
        /// <summary>USER_ADMIN</summary>
        public static readonly PredefinedGuids USER_ADMIN = new PredefinedGuids("USER_ADMIN", "User", "admin", Guid.Parse("c831367e-778f-e80f-18f7-bd0843cd10c6"));
        /// <summary>USER_SYSTEM_INTEGRATION</summary>
        public static readonly PredefinedGuids USER_SYSTEM_INTEGRATION = new PredefinedGuids("USER_SYSTEM_INTEGRATION", "User", "SystemIntegrationUser", Guid.Parse("6a907425-6c36-f4ef-b366-4129cb168e44"));
        /// <summary>USER_SYSTEM_REMOTE</summary>
        public static readonly PredefinedGuids USER_SYSTEM_REMOTE = new PredefinedGuids("USER_SYSTEM_REMOTE", "User", "SystemRemoteUser", Guid.Parse("8195376a-b0ba-5f47-be15-10d60f332a0a"));
        /// <summary>USER_DELIVERY</summary>
        public static readonly PredefinedGuids USER_DELIVERY = new PredefinedGuids("USER_DELIVERY", "User", "DeliveryUser", Guid.Parse("670e1523-5299-0a85-aabc-58f125481a20"));
        /// <summary>USER_TRANSPORT</summary>
        public static readonly PredefinedGuids USER_TRANSPORT = new PredefinedGuids("USER_TRANSPORT", "User", "TransportUser", Guid.Parse("36bb22cc-eb45-8f9b-8f13-e6f45197a320"));
        /// <summary>USER_API_IMPORT</summary>
        public static readonly PredefinedGuids USER_API_IMPORT = new PredefinedGuids("USER_API_IMPORT", "User", "ApiImportUser", Guid.Parse("3baccc6f-1abb-299f-99ba-405bc2b3a442"));
        /// <summary>USER_BRARATRO</summary>
        public static readonly PredefinedGuids USER_BRARATRO = new PredefinedGuids("USER_BRARATRO", "User", "braratroUser", Guid.Parse("96f84b3b-1aa8-b77b-7f89-144dfaeb2c22"));
        /// <summary>USER_IIKOMINI</summary>
        public static readonly PredefinedGuids USER_IIKOMINI = new PredefinedGuids("USER_IIKOMINI", "User", "braratroMiniUser", Guid.Parse("a20c03bf-1c8e-0613-fa17-e73acaf4252a"));
        /// <summary>USER_PLUGIN_DEFAULT</summary>
        public static readonly PredefinedGuids USER_PLUGIN_DEFAULT = new PredefinedGuids("USER_PLUGIN_DEFAULT", "User", "PluginUser_Default", Guid.Parse("628b6634-d2b4-2d6d-8020-bd793f27156f"));
        /// <summary>USER_SUPPLIER_SHOP</summary>
        public static readonly PredefinedGuids USER_SUPPLIER_SHOP = new PredefinedGuids("USER_SUPPLIER_SHOP", "User", "", Guid.Parse("6533fab0-506f-8a3e-d931-17a1ba877193"));
        /// <summary>USER_AUTOMATIC_OPERATIONS</summary>
        public static readonly PredefinedGuids USER_AUTOMATIC_OPERATIONS = new PredefinedGuids("USER_AUTOMATIC_OPERATIONS", "User", "AutomaticOperationsUser", Guid.Parse("9ce56cee-4302-5522-ac07-592a9d6d97c1"));
        /// <summary>PAYMENT_METHOD_CASH</summary>
        public static readonly PredefinedGuids PAYMENT_METHOD_CASH = new PredefinedGuids("PAYMENT_METHOD_CASH", "PaymentMethod", "cash", Guid.Parse("63888ee5-7a5d-9a70-2192-59090aeda023"));
        /// <summary>PAYMENT_METHOD_NONCASH</summary>
        public static readonly PredefinedGuids PAYMENT_METHOD_NONCASH = new PredefinedGuids("PAYMENT_METHOD_NONCASH", "PaymentMethod", "nonCash", Guid.Parse("4f5cdcb4-3492-d4b8-3e24-9d9bc4538d55"));
        /// <summary>PAYMENT_METHOD_PREPAY</summary>
        public static readonly PredefinedGuids PAYMENT_METHOD_PREPAY = new PredefinedGuids("PAYMENT_METHOD_PREPAY", "PaymentMethod", "prePay", Guid.Parse("07044177-c761-fa72-f410-1ea45c2280e1"));
        /// <summary>PAYMENT_METHOD_POSTPAY</summary>
        public static readonly PredefinedGuids PAYMENT_METHOD_POSTPAY = new PredefinedGuids("PAYMENT_METHOD_POSTPAY", "PaymentMethod", "postPay", Guid.Parse("21c31192-d412-bde1-29b6-2e7eddb8edbd"));
        /// <summary>PAYMENT_METHOD_CONSIDERATION</summary>
        public static readonly PredefinedGuids PAYMENT_METHOD_CONSIDERATION = new PredefinedGuids("PAYMENT_METHOD_CONSIDERATION", "PaymentMethod", "consideration", Guid.Parse("ff76309c-084d-255e-c49c-90f3211931c3"));
        /// <summary>PAYMENT_TYPE_CASH</summary>
        public static readonly PredefinedGuids PAYMENT_TYPE_CASH = new PredefinedGuids("PAYMENT_TYPE_CASH", "PaymentType", "braratro", Guid.Parse("09322f46-578a-d210-add7-eec222a08871"));
        /// <summary>PAYMENT_TYPE_INCOMING_RETURNED_INVOICE</summary>
        public static readonly PredefinedGuids PAYMENT_TYPE_INCOMING_RETURNED_INVOICE = new PredefinedGuids("PAYMENT_TYPE_INCOMING_RETURNED_INVOICE", "PaymentType", "braratro", Guid.Parse("e281560e-ec92-45f5-b803-94605a4e1475"));
        /// <summary>DISCOUNT_CARD_TYPE_BRARATRO_NET</summary>
        public static readonly PredefinedGuids DISCOUNT_CARD_TYPE_BRARATRO_NET = new PredefinedGuids("DISCOUNT_CARD_TYPE_BRARATRO_NET", "DiscountCardType", "braratro.NET", Guid.Parse("08a93062-2d86-1dbc-5c04-14194da9c903"));
        /// <summary>DISCOUNT_CARD_TYPE_BRARATRO_CARD5</summary>
        public static readonly PredefinedGuids DISCOUNT_CARD_TYPE_BRARATRO_CARD5 = new PredefinedGuids("DISCOUNT_CARD_TYPE_BRARATRO_CARD5", "DiscountCardType", "braratroCard5", Guid.Parse("30ee9e91-36d4-a868-e087-15892defe17c"));
        /// <summary>DISCOUNT_TYPE_COMBO</summary>
        public static readonly PredefinedGuids DISCOUNT_TYPE_COMBO = new PredefinedGuids("DISCOUNT_TYPE_COMBO", "DiscountCardType", "combo", Guid.Parse("e5c1f92e-cc6c-f110-d74d-3d13dcecb15b"));
        /// <summary>PAYMENT_SYSTEM_BRARATRO_CARD_51</summary>
        public static readonly PredefinedGuids PAYMENT_SYSTEM_BRARATRO_CARD_51 = new PredefinedGuids("PAYMENT_SYSTEM_BRARATRO_CARD_51", "PaymentSystem", "braratroCard51", Guid.Parse("f027e3d8-01ba-3cd0-3269-4b518b96e388"));
        /// <summary>PAYMENT_SYSTEM_BRARATRO_CARD_5</summary>
        public static readonly PredefinedGuids PAYMENT_SYSTEM_BRARATRO_CARD_5 = new PredefinedGuids("PAYMENT_SYSTEM_BRARATRO_CARD_5", "PaymentSystem", "braratroCard5", Guid.Parse("671eb344-c012-bf71-37ba-ac6ff0c47325"));
        /// <summary>IIKOCARD51_SETTINGS</summary>
        public static readonly PredefinedGuids IIKOCARD51_SETTINGS = new PredefinedGuids("IIKOCARD51_SETTINGS", "BraratroCard51Settings", "braratroCard51Settings", Guid.Parse("d52d0f15-176f-622a-da9f-154045ce29c3"));
        /// <summary>CHAIN_CONNECTION_SETTINGS</summary>
        public static readonly PredefinedGuids CHAIN_CONNECTION_SETTINGS = new PredefinedGuids("CHAIN_CONNECTION_SETTINGS", "ChainConnectionSettings", "chain", Guid.Parse("48121ee1-e6bb-92b8-0675-0579caaa2f9a"));
        /// <summary>UOC_REPLICATION_STATE</summary>
        public static readonly PredefinedGuids UOC_REPLICATION_STATE = new PredefinedGuids("UOC_REPLICATION_STATE", "UocReplicationState", "uocReplicationState", Guid.Parse("81c3a59a-409a-d2e8-8b50-103b19a6b61f"));
        /// <summary>EDI_SYSTEM_INTERNAL_GUID</summary>
        public static readonly PredefinedGuids EDI_SYSTEM_INTERNAL_GUID = new PredefinedGuids("EDI_SYSTEM_INTERNAL_GUID", "EdiSystem", "InternalEdiSystem", Guid.Parse("b478869a-2c10-c398-5600-cd9202db4cd7"));
        /// <summary>EDI_SYSTEM_KONTUR_GUID</summary>
        public static readonly PredefinedGuids EDI_SYSTEM_KONTUR_GUID = new PredefinedGuids("EDI_SYSTEM_KONTUR_GUID", "EdiSystem", "KonturEdiSystem", Guid.Parse("947385b3-1f5f-1074-249a-ba09b8eb1d64"));
        /// <summary>EDI_SYSTEM_EXTERNAL_API_GUID</summary>
        public static readonly PredefinedGuids EDI_SYSTEM_EXTERNAL_API_GUID = new PredefinedGuids("EDI_SYSTEM_EXTERNAL_API_GUID", "EdiSystem", "ExternalEdiSystem", Guid.Parse("709f5a71-47b6-f2fc-b5a8-d10176a851d7"));
        /// <summary>EDI_SYSTEM_UNSPECIFIED_API_GUID</summary>
        public static readonly PredefinedGuids EDI_SYSTEM_UNSPECIFIED_API_GUID = new PredefinedGuids("EDI_SYSTEM_UNSPECIFIED_API_GUID", "EdiSystem", "UnspecifiedEdiSystem", Guid.Parse("8f97d707-b20e-32d9-c2b8-b93cbff8c593"));
        /// <summary>ACCOUNTING_CATEGORY_GOODS</summary>
        public static readonly PredefinedGuids ACCOUNTING_CATEGORY_GOODS = new PredefinedGuids("ACCOUNTING_CATEGORY_GOODS", "AccountingCategory", "", Guid.Parse("8bc08505-c81d-075d-8572-af7b636d049b"));
        /// <summary>ACCOUNTING_CATEGORY_FOOD</summary>
        public static readonly PredefinedGuids ACCOUNTING_CATEGORY_FOOD = new PredefinedGuids("ACCOUNTING_CATEGORY_FOOD", "AccountingCategory", "", Guid.Parse("63fe49bb-0679-46a2-ad22-4935d3725ab1"));
        /// <summary>ACCOUNTING_CATEGORY_DRINKS</summary>
        public static readonly PredefinedGuids ACCOUNTING_CATEGORY_DRINKS = new PredefinedGuids("ACCOUNTING_CATEGORY_DRINKS", "AccountingCategory", "", Guid.Parse("b96b69fa-9019-998f-bf75-5120e876a2bd"));
        /// <summary>ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS</summary>
        public static readonly PredefinedGuids ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS = new PredefinedGuids("ACCOUNTING_CATEGORY_HOUSEHOLD_GOODS", "AccountingCategory", "", Guid.Parse("ad97d191-076a-b5ad-9639-43a22fa73c5c"));
        /// <summary>ACCOUNTING_CATEGORY_SERVICES</summary>
        public static readonly PredefinedGuids ACCOUNTING_CATEGORY_SERVICES = new PredefinedGuids("ACCOUNTING_CATEGORY_SERVICES", "AccountingCategory", "", Guid.Parse("3282ff71-5d15-7e27-8e3e-59511e1cd7ce"));
        /// <summary>ACCOUNTING_CATEGORY_OTHER</summary>
        public static readonly PredefinedGuids ACCOUNTING_CATEGORY_OTHER = new PredefinedGuids("ACCOUNTING_CATEGORY_OTHER", "AccountingCategory", "", Guid.Parse("2421dab7-13d3-1f76-d0c1-ffec295b005a"));
        /// <summary>DISCOUNT_SERVICE_GROUP_GUID</summary>
        public static readonly PredefinedGuids DISCOUNT_SERVICE_GROUP_GUID = new PredefinedGuids("DISCOUNT_SERVICE_GROUP_GUID", "ProductGroup", "serviceFee", Guid.Parse("7bce50f2-c5d0-1bb7-5194-8d2e55752764"));
        /// <summary>SERVICE_FEE_ROUNDING_DOWN_GUID</summary>
        public static readonly PredefinedGuids SERVICE_FEE_ROUNDING_DOWN_GUID = new PredefinedGuids("SERVICE_FEE_ROUNDING_DOWN_GUID", "ServiceFee", "roundingDown", Guid.Parse("e922593a-6049-1362-d4f6-fadff35b6e64"));
        /// <summary>SERVICE_FEE_ROUNDING_PRICE_PER_UNIT_GUID</summary>
        public static readonly PredefinedGuids SERVICE_FEE_ROUNDING_PRICE_PER_UNIT_GUID = new PredefinedGuids("SERVICE_FEE_ROUNDING_PRICE_PER_UNIT_GUID", "ServiceFee", "roundingPricePerUnit", Guid.Parse("b83d980f-f666-6db5-0720-22c9699b24f9"));
        /// <summary>PRODUCT_ROUNDING_DOWN_GUID</summary>
        public static readonly PredefinedGuids PRODUCT_ROUNDING_DOWN_GUID = new PredefinedGuids("PRODUCT_ROUNDING_DOWN_GUID", "Product", "roundingDown", Guid.Parse("5b08a4c4-2453-a7f6-4275-4db8016a2e1f"));
        /// <summary>PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID</summary>
        public static readonly PredefinedGuids PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID = new PredefinedGuids("PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID", "Product", "roundingPricePerUnit", Guid.Parse("57cf4be9-739b-f21e-7d7d-31f595445ccf"));
        /// <summary>DISCOUNT_TYPE_ROUNDING_DOWN_GUID</summary>
        public static readonly PredefinedGuids DISCOUNT_TYPE_ROUNDING_DOWN_GUID = new PredefinedGuids("DISCOUNT_TYPE_ROUNDING_DOWN_GUID", "ServiceFeeDiscountType", "roundingDown", Guid.Parse("61a1e0f6-8765-97d7-a2e8-d10acbdabc81"));
        /// <summary>DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID</summary>
        public static readonly PredefinedGuids DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID = new PredefinedGuids("DISCOUNT_TYPE_ROUNDING_PRICE_PER_UNIT_GUID", "ServiceFeeDiscountType", "roundingPricePerUnit", Guid.Parse("ab0a2776-dfc8-c4db-83d4-edb8d210fd8a"));
        /// <summary>DISCOUNT_TYPE_CORRECTION_DOWN_GUID</summary>
        public static readonly PredefinedGuids DISCOUNT_TYPE_CORRECTION_DOWN_GUID = new PredefinedGuids("DISCOUNT_TYPE_CORRECTION_DOWN_GUID", "ServiceFeeDiscountType", "discountTypeCorrectionDown", Guid.Parse("3dc7085d-4866-5795-9bf8-ef2b1347f848"));
        /// <summary>DISCOUNT_TYPE_CORRECTION_UP_GUID</summary>
        public static readonly PredefinedGuids DISCOUNT_TYPE_CORRECTION_UP_GUID = new PredefinedGuids("DISCOUNT_TYPE_CORRECTION_UP_GUID", "ServiceFeeDiscountType", "discountTypeCorrectionUp", Guid.Parse("eaf85d7c-5eef-8409-e316-ff97dac75f20"));
        /// <summary>CASHFLOW_CATEGORY_PREPAY_GUID</summary>
        public static readonly PredefinedGuids CASHFLOW_CATEGORY_PREPAY_GUID = new PredefinedGuids("CASHFLOW_CATEGORY_PREPAY_GUID", "CashFlowCategory", "", Guid.Parse("c625495d-2748-0f12-a9f3-4ea4342602e2"));
        /// <summary>CASHFLOW_CATEGORY_GAIN_GUID</summary>
        public static readonly PredefinedGuids CASHFLOW_CATEGORY_GAIN_GUID = new PredefinedGuids("CASHFLOW_CATEGORY_GAIN_GUID", "CashFlowCategory", "", Guid.Parse("14c0fe4b-76ec-2681-846e-81d1ec32db08"));
        /// <summary>NOTICES_STATE</summary>
        public static readonly PredefinedGuids NOTICES_STATE = new PredefinedGuids("NOTICES_STATE", "NoticesState", "NOTICES_STATE", Guid.Parse("af8f57fe-7c77-5b25-6e23-db7dbed4335b"));
        /// <summary>PRODUCT_GROUP_EVOTOR</summary>
        public static readonly PredefinedGuids PRODUCT_GROUP_EVOTOR = new PredefinedGuids("PRODUCT_GROUP_EVOTOR", "ProductGroup", "Evotor", Guid.Parse("642cf29b-d112-7393-d0c3-fd798e69b77e"));
        /// <summary>PRODUCT_OPEN_PRICE</summary>
        public static readonly PredefinedGuids PRODUCT_OPEN_PRICE = new PredefinedGuids("PRODUCT_OPEN_PRICE", "Product", "Evotor", Guid.Parse("a4cd0f29-9a22-a4bc-ec10-0f1cf34c1c1a"));
        /// <summary>COOKING_PLACE_TYPE_BAR</summary>
        public static readonly PredefinedGuids COOKING_PLACE_TYPE_BAR = new PredefinedGuids("COOKING_PLACE_TYPE_BAR", "CookingPlaceType", "braratro", Guid.Parse("22c1becd-2b32-30c5-22a7-2b48f1de3e3f"));
        /// <summary>PRODUCT_CATEGORY_FOOD</summary>
        public static readonly PredefinedGuids PRODUCT_CATEGORY_FOOD = new PredefinedGuids("PRODUCT_CATEGORY_FOOD", "ProductCategory", "", Guid.Parse("7d15fca6-4674-282b-d7e2-0512a0395a35"));
        /// <summary>PRODUCT_CATEGORY_DRINKS</summary>
        public static readonly PredefinedGuids PRODUCT_CATEGORY_DRINKS = new PredefinedGuids("PRODUCT_CATEGORY_DRINKS", "ProductCategory", "", Guid.Parse("cc040f57-9339-1df8-bb4f-6e787338425e"));
        /// <summary>PRODUCT_ITEM_CATEGORY_GOODS</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_GOODS = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_GOODS", "ProductItemCategory", "1", Guid.Parse("60881fbc-afd6-6aae-bdb6-8dbe17394bc0"));
        /// <summary>PRODUCT_ITEM_CATEGORY_EXCISE_GOODS</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_EXCISE_GOODS = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_EXCISE_GOODS", "ProductItemCategory", "2", Guid.Parse("ba100a80-d114-81ac-8355-2f88155ab7f2"));
        /// <summary>PRODUCT_ITEM_CATEGORY_WORK</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_WORK = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_WORK", "ProductItemCategory", "3", Guid.Parse("44540635-dfb7-c2e7-78c5-df8684b2fc6e"));
        /// <summary>PRODUCT_ITEM_CATEGORY_SERVICE</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_SERVICE = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_SERVICE", "ProductItemCategory", "4", Guid.Parse("c0813b5e-5dc8-bcda-e6fb-10eb4ab9a0bc"));
        /// <summary>PRODUCT_ITEM_CATEGORY_GAMBLING_BET</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_GAMBLING_BET = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_GAMBLING_BET", "ProductItemCategory", "5", Guid.Parse("1ec7c17e-6ecd-251c-4bda-811f70a322de"));
        /// <summary>PRODUCT_ITEM_CATEGORY_GAMBLE_WIN</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_GAMBLE_WIN = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_GAMBLE_WIN", "ProductItemCategory", "6", Guid.Parse("439283e8-76ed-ea96-1a92-9ec134add5a3"));
        /// <summary>PRODUCT_ITEM_CATEGORY_LOTTERY_BET</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_LOTTERY_BET = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_LOTTERY_BET", "ProductItemCategory", "7", Guid.Parse("034f3387-6fe9-7e5a-5cad-15714015f8c0"));
        /// <summary>PRODUCT_ITEM_CATEGORY_LOTTERY_WIN</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_LOTTERY_WIN = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_LOTTERY_WIN", "ProductItemCategory", "8", Guid.Parse("936a520a-1117-3afb-fbcc-e7296383ba8e"));
        /// <summary>PRODUCT_ITEM_CATEGORY_RID</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_RID = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_RID", "ProductItemCategory", "9", Guid.Parse("912c900d-9310-eb6e-bc04-e0bca552fdc2"));
        /// <summary>PRODUCT_ITEM_CATEGORY_PAYMENT</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_PAYMENT = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_PAYMENT", "ProductItemCategory", "10", Guid.Parse("61a2deb1-e4e1-48cb-f75b-377212cc1bb7"));
        /// <summary>PRODUCT_ITEM_CATEGORY_AGENT_FEE</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_AGENT_FEE = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_AGENT_FEE", "ProductItemCategory", "11", Guid.Parse("d615e3b4-b150-40ed-1084-058a57fcd559"));
        /// <summary>PRODUCT_ITEM_CATEGORY_COMBINED</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_COMBINED = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_COMBINED", "ProductItemCategory", "12", Guid.Parse("e641decc-f3ff-c560-8f85-7b1bdbe8af88"));
        /// <summary>PRODUCT_ITEM_CATEGORY_OTHER</summary>
        public static readonly PredefinedGuids PRODUCT_ITEM_CATEGORY_OTHER = new PredefinedGuids("PRODUCT_ITEM_CATEGORY_OTHER", "ProductItemCategory", "13", Guid.Parse("353ca66c-fddf-0f34-ddc9-181e9882e434"));
        /// <summary>PRODUCT_SCALE_STANDARD</summary>
        public static readonly PredefinedGuids PRODUCT_SCALE_STANDARD = new PredefinedGuids("PRODUCT_SCALE_STANDARD", "ProductScale", "", Guid.Parse("17000f57-9cd8-5c64-5916-e062a01bad4f"));
        /// <summary>PRODUCT_SIZE_BIG</summary>
        public static readonly PredefinedGuids PRODUCT_SIZE_BIG = new PredefinedGuids("PRODUCT_SIZE_BIG", "ProductSize", "", Guid.Parse("bdc24f8c-7646-cf3b-501f-8b47217c4f40"));
        /// <summary>PRODUCT_SIZE_SMALL</summary>
        public static readonly PredefinedGuids PRODUCT_SIZE_SMALL = new PredefinedGuids("PRODUCT_SIZE_SMALL", "ProductSize", "", Guid.Parse("56a083b2-07cc-780f-c5cc-696cb65e7fa4"));
        /// <summary>OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0</summary>
        public static readonly PredefinedGuids OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0 = new PredefinedGuids("OUTER_ECONOMIC_ACTIVITY_CODE_2402_10_000_0", "OuterEconomicActivityNomenclatureCode", "2402 10 000 0", Guid.Parse("0fc4376e-135a-c47d-e83d-6db5fbe607b4"));
        /// <summary>OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_100_0</summary>
        public static readonly PredefinedGuids OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_100_0 = new PredefinedGuids("OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_100_0", "OuterEconomicActivityNomenclatureCode", "2402 20 100 0", Guid.Parse("f64a3f41-a628-da6a-becc-489a46e3c9ee"));
        /// <summary>OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_900_0</summary>
        public static readonly PredefinedGuids OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_900_0 = new PredefinedGuids("OUTER_ECONOMIC_ACTIVITY_CODE_2402_20_900_0", "OuterEconomicActivityNomenclatureCode", "2402 20 900 0", Guid.Parse("4aa199a7-23b0-9617-b1dc-8f8afd5d106e"));
        /// <summary>OUTER_ECONOMIC_ACTIVITY_CODE_2402_90_000_0</summary>
        public static readonly PredefinedGuids OUTER_ECONOMIC_ACTIVITY_CODE_2402_90_000_0 = new PredefinedGuids("OUTER_ECONOMIC_ACTIVITY_CODE_2402_90_000_0", "OuterEconomicActivityNomenclatureCode", "2402 90 000 0", Guid.Parse("ed4fb432-d8fa-46fa-4908-b5943afc5000"));
        /// <summary>ALLERGEN_GROUP_1_CELERY</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_1_CELERY = new PredefinedGuids("ALLERGEN_GROUP_1_CELERY", "AllergenGroup", "1", Guid.Parse("a9794be4-88d8-9387-6696-2222ea3b2e85"));
        /// <summary>ALLERGEN_GROUP_2_CEREALS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_2_CEREALS = new PredefinedGuids("ALLERGEN_GROUP_2_CEREALS", "AllergenGroup", "2", Guid.Parse("9504ca68-0a25-69bb-1782-3f46dd10456e"));
        /// <summary>ALLERGEN_GROUP_3_CRUSTACEANS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_3_CRUSTACEANS = new PredefinedGuids("ALLERGEN_GROUP_3_CRUSTACEANS", "AllergenGroup", "3", Guid.Parse("e8cec001-131e-fe75-85eb-1e04f88a1632"));
        /// <summary>ALLERGEN_GROUP_4_EGGS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_4_EGGS = new PredefinedGuids("ALLERGEN_GROUP_4_EGGS", "AllergenGroup", "4", Guid.Parse("327802ea-c3fb-5014-a99e-7aec62dd25cd"));
        /// <summary>ALLERGEN_GROUP_5_FISH</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_5_FISH = new PredefinedGuids("ALLERGEN_GROUP_5_FISH", "AllergenGroup", "5", Guid.Parse("5e27fa38-1ce2-3ba3-850e-0541d3246188"));
        /// <summary>ALLERGEN_GROUP_6_LUPIN</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_6_LUPIN = new PredefinedGuids("ALLERGEN_GROUP_6_LUPIN", "AllergenGroup", "6", Guid.Parse("cf5295a0-b0ce-3cfc-ac32-00a27506117d"));
        /// <summary>ALLERGEN_GROUP_7_MILK</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_7_MILK = new PredefinedGuids("ALLERGEN_GROUP_7_MILK", "AllergenGroup", "7", Guid.Parse("d15c3f77-8dcd-3cb9-27b8-99363c7fba6a"));
        /// <summary>ALLERGEN_GROUP_8_MOLLUSCS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_8_MOLLUSCS = new PredefinedGuids("ALLERGEN_GROUP_8_MOLLUSCS", "AllergenGroup", "8", Guid.Parse("4d27ddaa-1c35-1a70-fd3a-63c4faaff711"));
        /// <summary>ALLERGEN_GROUP_9_MUSTARD</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_9_MUSTARD = new PredefinedGuids("ALLERGEN_GROUP_9_MUSTARD", "AllergenGroup", "9", Guid.Parse("1037bb63-afe4-cdf8-f9e8-577ddcfe2777"));
        /// <summary>ALLERGEN_GROUP_10_TREENUTS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_10_TREENUTS = new PredefinedGuids("ALLERGEN_GROUP_10_TREENUTS", "AllergenGroup", "10", Guid.Parse("6ddcf737-7ee8-4d90-cabd-87df4d3bceb8"));
        /// <summary>ALLERGEN_GROUP_11_PEANUTS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_11_PEANUTS = new PredefinedGuids("ALLERGEN_GROUP_11_PEANUTS", "AllergenGroup", "11", Guid.Parse("a6e62638-5428-ab8a-427d-038b55a1375d"));
        /// <summary>ALLERGEN_GROUP_12_SESAMESEEDS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_12_SESAMESEEDS = new PredefinedGuids("ALLERGEN_GROUP_12_SESAMESEEDS", "AllergenGroup", "12", Guid.Parse("36197570-ea4f-caf8-1ec9-9bc8705abdc3"));
        /// <summary>ALLERGEN_GROUP_13_SOYBEANS</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_13_SOYBEANS = new PredefinedGuids("ALLERGEN_GROUP_13_SOYBEANS", "AllergenGroup", "13", Guid.Parse("9ad5d62e-2afc-b9fb-d6be-d604d797a722"));
        /// <summary>ALLERGEN_GROUP_14_SULPHURDIOXIDEANDSULPHITES</summary>
        public static readonly PredefinedGuids ALLERGEN_GROUP_14_SULPHURDIOXIDEANDSULPHITES = new PredefinedGuids("ALLERGEN_GROUP_14_SULPHURDIOXIDEANDSULPHITES", "AllergenGroup", "14", Guid.Parse("7cd0f109-4e19-d6b8-9303-36d5dc5f5f99"));
        /// <summary>NUTRITION_COMPONENT_PROTEIN</summary>
        public static readonly PredefinedGuids NUTRITION_COMPONENT_PROTEIN = new PredefinedGuids("NUTRITION_COMPONENT_PROTEIN", "NutritionComponent", "protein", Guid.Parse("2f179448-7e8f-193f-5023-d62700f7fb35"));
        /// <summary>NUTRITION_COMPONENT_FAT</summary>
        public static readonly PredefinedGuids NUTRITION_COMPONENT_FAT = new PredefinedGuids("NUTRITION_COMPONENT_FAT", "NutritionComponent", "fat", Guid.Parse("72ca9311-a66c-c968-d871-d51b8277a0ca"));
        /// <summary>NUTRITION_COMPONENT_CARBOHYDRATE</summary>
        public static readonly PredefinedGuids NUTRITION_COMPONENT_CARBOHYDRATE = new PredefinedGuids("NUTRITION_COMPONENT_CARBOHYDRATE", "NutritionComponent", "carbohydrate", Guid.Parse("d54c6a68-4305-7660-d702-bb79072acdc6"));
        /// <summary>NUTRITION_COMPONENT_SATURATED_FAT</summary>
        public static readonly PredefinedGuids NUTRITION_COMPONENT_SATURATED_FAT = new PredefinedGuids("NUTRITION_COMPONENT_SATURATED_FAT", "NutritionComponent", "saturatedFat", Guid.Parse("58aa21f2-960c-b5e5-bee4-460df8c62fd4"));
        /// <summary>NUTRITION_COMPONENT_SODIUM</summary>
        public static readonly PredefinedGuids NUTRITION_COMPONENT_SODIUM = new PredefinedGuids("NUTRITION_COMPONENT_SODIUM", "NutritionComponent", "sodium", Guid.Parse("338ebddd-b20f-d80c-dd9d-0bf3a50becaa"));
        /// <summary>NUTRITION_COMPONENT_SUGAR</summary>
        public static readonly PredefinedGuids NUTRITION_COMPONENT_SUGAR = new PredefinedGuids("NUTRITION_COMPONENT_SUGAR", "NutritionComponent", "sugar", Guid.Parse("34507303-cc83-2929-e11e-8556700cd545"));
        /// <summary>DELIVERY_APPEARANCE_SETTINGS</summary>
        public static readonly PredefinedGuids DELIVERY_APPEARANCE_SETTINGS = new PredefinedGuids("DELIVERY_APPEARANCE_SETTINGS", "DeliveryAppearanceSettings", "", Guid.Parse("531ea5ab-e28e-d30d-ee61-4b764cb90081"));
        /// <summary>DELIVERY_CANCEL_CAUSE_DEFAULT</summary>
        public static readonly PredefinedGuids DELIVERY_CANCEL_CAUSE_DEFAULT = new PredefinedGuids("DELIVERY_CANCEL_CAUSE_DEFAULT", "DeliveryCancelCause", "default", Guid.Parse("26028369-d381-32c2-8039-4de8ac137457"));
        /// <summary>DELIVERY_CANCEL_CAUSE_MOVE</summary>
        public static readonly PredefinedGuids DELIVERY_CANCEL_CAUSE_MOVE = new PredefinedGuids("DELIVERY_CANCEL_CAUSE_MOVE", "DeliveryCancelCause", "moveDelivery", Guid.Parse("510a6ede-41a9-a8d4-c009-2cef53563983"));
        /// <summary>DELIVERY_CANCEL_CAUSE_ES_DELETED</summary>
        public static readonly PredefinedGuids DELIVERY_CANCEL_CAUSE_ES_DELETED = new PredefinedGuids("DELIVERY_CANCEL_CAUSE_ES_DELETED", "DeliveryCancelCause", "eSDeletedDelivery", Guid.Parse("8a4ea983-55f8-b5fd-3114-d2d9d72fc4e1"));
        /// <summary>EMPTY_STREET_ID</summary>
        public static readonly PredefinedGuids EMPTY_STREET_ID = new PredefinedGuids("EMPTY_STREET_ID", "Address", "EmptyStreetId", Guid.Parse("f8aaf1ec-8f46-907f-9357-e4c27bab5f78"));
    }
}
