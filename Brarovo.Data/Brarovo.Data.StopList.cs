/*
 * Declares the data classes of one namespace: a persisted stop list of products, a persisted user
 * record, a persisted city, plain holders for addresses, recalculation figures, user validation
 * results and waiter debt settings, and two enum-like classes. Each class keeps its state in
 * private fields behind properties. A field tagged NotNullField either starts with a non-null
 * initializer, or has a setter that throws ArgumentNullException on null, or both. The enum-like
 * classes create a fixed set of static instances through a private constructor, and Parse maps
 * text back to those same instances. The classes link to one another only through field and
 * property types, and none calls into another.
 */
namespace Brarovo.Data {
  using Brarovo.Common.Localization;
  using Brarovo.Framework.Data;
  using System;
  using System.Collections.Generic;
  using System.Data.SqlServerCe;
  using System.Xml.Serialization;
  
  
  /// <summary>
  /// Root entity holding a set of products. The set is created with the object and is readonly, so
  /// it is never null and never replaced, and callers add or remove products through StopSet in
  /// place. Membership uses Product's Equals and GetHashCode through the set's default comparer, so
  /// adding an equal product twice leaves one entry.
  /// </summary>
  [RootEntity()]
  [DataClass("StopList")]
  public class StopList : PersistedEntity {
    
    [HasDefaultValue()]
    [NotNullField()]
    private readonly System.Collections.Generic.HashSet<Brarovo.Data.Product> stopSet = new System.Collections.Generic.HashSet<Brarovo.Data.Product>();
    
    /// <summary>
    /// Protected, so code outside the hierarchy builds stop lists through the Guid constructor. No
    /// id is passed on to the base class, and the field initializer still creates the empty set.
    /// </summary>
    protected StopList() {
    }
    
    /// <param name="id">Идентификатор</param>
    public StopList(System.Guid id) : 
        base(id) {
    }

    /// <summary>
    /// Returns the live set, not a copy, so any change a caller makes becomes the entity's own
    /// state.
    /// </summary>
    public System.Collections.Generic.HashSet<Brarovo.Data.Product> StopSet {
      get {
        return this.stopSet;
      }
    }
  }
  
  /// <summary>
  /// The constructor is private, so the three static fields below are the only instances. Parse and
  /// VALUES hand out those same objects, so a value obtained either way can be compared by
  /// reference with SupplierType.SUPPLIER and the others.
  /// </summary>
  [DataClass("SupplierType")]
  [EnumClass()]
  public class SupplierType : LocalizableName<Brarovo.Data.SupplierType> {
    
    /// <summary>
    /// The constant text this instance was built with; Parse maps the same text back to this
    /// instance.
    /// </summary>
    private readonly string __value;
    
    /// <summary>
    /// Resource key for the localized name, fixed once at construction from a prefix and the value.
    /// </summary>
    private readonly string __nameResId;
    
    private SupplierType(string __value) {
      this.__value = __value;
      // Example: the IMPORTER instance gets the key "SUPPLIERTYPE_NAME_IMPORTER".
      this.__nameResId = ("SUPPLIERTYPE_NAME_" + __value);
    }
    
    /// <exception cref="System.ArgumentException">Thrown when value does not match any enum constant</exception>
    public static Brarovo.Data.SupplierType Parse(string value) {
      // Matching is exact and case-sensitive. Parse("PRODUCER") returns PRODUCER, while "producer"
      // or " PRODUCER" falls to default and throws. Null also reaches default, because a switch on
      // a null string matches no case label.
      switch (value) {
        case "SUPPLIER":
          return Brarovo.Data.SupplierType.SUPPLIER;
        case "IMPORTER":
          return Brarovo.Data.SupplierType.IMPORTER;
        case "PRODUCER":
          return Brarovo.Data.SupplierType.PRODUCER;
        default:
          // The unmatched input is appended to the message, so the rejected text appears in the
          // exception.
          throw new System.ArgumentException(("Undefined enum constant:" + value));
      }
    }
    
    /// <summary>
    /// Builds a new array on every read, in the order SUPPLIER, IMPORTER, PRODUCER. A caller that
    /// changes the array changes only its own copy. A constant added to the class must also be
    /// listed here and in Parse to be reachable through them.
    /// </summary>
    public static Brarovo.Data.SupplierType[] VALUES {
      get {
        return new SupplierType[] {
                    Brarovo.Data.SupplierType.SUPPLIER,
                    Brarovo.Data.SupplierType.IMPORTER,
                    Brarovo.Data.SupplierType.PRODUCER};
      }
    }
    
    /// <summary>
    /// Returns exactly the text Parse accepts, so Parse(x._Value) gives back x for each of the
    /// three instances.
    /// </summary>
    public string _Value {
      get {
        return this.__value;
      }
    }
    
    /// <summary>
    /// Returns the key stored at construction, so no string is built on each read.
    /// </summary>
    public override string NameResId {
      get {
        return this.__nameResId;
      }
    }
    
    /// <summary>
    /// Static field initializers run before any of these fields is first read, so Parse and VALUES
    /// always see all three instances assigned.
    /// </summary>
    public static readonly Brarovo.Data.SupplierType SUPPLIER = new Brarovo.Data.SupplierType("SUPPLIER");
    
    public static readonly Brarovo.Data.SupplierType IMPORTER = new Brarovo.Data.SupplierType("IMPORTER");
    
    public static readonly Brarovo.Data.SupplierType PRODUCER = new Brarovo.Data.SupplierType("PRODUCER");
  }
  
  /// <summary>
  /// Plain holder of four values. Every field can be null, and no member checks them, so any mix of
  /// missing user, date or amounts can be stored.
  /// </summary>
  [DataClass("UncompleteRecalculateInfo")]
  public class UncompleteRecalculateInfo {
    
    private User user;
    
    private System.Nullable<System.DateTime> date;
    
    private System.Nullable<decimal> enteredCashRest;
    
    /// <summary>
    /// Kept separately from EnteredCashRest; nothing in this class derives one amount from the
    /// other.
    /// </summary>
    private System.Nullable<decimal> cashRest;

    /// <summary>
    /// Leaves all four fields null; other code uses the four-argument constructor.
    /// </summary>
    protected UncompleteRecalculateInfo() {
    }
    
    /// <summary>
    /// Stores the arguments as given, with no checks.
    /// </summary>
    public UncompleteRecalculateInfo(User user, System.Nullable<System.DateTime> date, System.Nullable<decimal> enteredCashRest, System.Nullable<decimal> cashRest) {
      this.user = user;
      this.date = date;
      this.enteredCashRest = enteredCashRest;
      this.cashRest = cashRest;
    }

    public User User {
      get {
        return user;
      }
      set {
        this.user = value;
      }
    }

    public System.Nullable<System.DateTime> Date {
      get {
        return date;
      }
      set {
        this.date = value;
      }
    }

    public System.Nullable<decimal> EnteredCashRest {
      get {
        return enteredCashRest;
      }
      set {
        this.enteredCashRest = value;
      }
    }

    public System.Nullable<decimal> CashRest {
      get {
        return cashRest;
      }
      set {
        this.cashRest = value;
      }
    }
  }
  
  /// <summary>
  /// Root entity whose fields cover login data, roles, personal and company details, bank details,
  /// employment dates, department links and assorted flags, on top of what SimplePermissionOwner
  /// holds. Only four setters reject null: Code, LoginName, PasswordHash and EdiSystem. Roles,
  /// Properties and PublicExternalData are readonly collections created with the object. The other
  /// three collections start null and can be replaced.
  /// </summary>
  [RootEntity()]
  [DataClass("User")]
  public class User : SimplePermissionOwner {
    
    /// <summary>
    /// Starts as a non-null string, so a new User already meets NotNullField; the Code setter keeps
    /// it non-null afterwards.
    /// </summary>
    [HasDefaultValue()]
    [NotNullField()]
    private string code = "";
    
    /// <summary>
    /// Created once with the object and never replaced. Callers change membership through Roles,
    /// and the set keeps one entry per equal Role.
    /// </summary>
    [HasDefaultValue()]
    [NotNullField()]
    private readonly System.Collections.Generic.HashSet<Brarovo.Data.Role> roles = new System.Collections.Generic.HashSet<Brarovo.Data.Role>();
    
    /// <summary>
    /// This and the five flags below are independent booleans, all false by default. Nothing in
    /// this class stops several of them from being true together.
    /// </summary>
    [HasDefaultValue()]
    private bool supplier;
    
    [HasDefaultValue()]
    private bool employee;

    [HasDefaultValue()]
    private bool client;
    
    [HasDefaultValue()]
    private bool pluginUser;
    
    [HasDefaultValue()]
    private bool system;
    
    [HasDefaultValue()]
    private bool supportUser;
    
    [NotNullField()]
    [HasDefaultValue()]
    private string loginName = "";
    
    [NotNullField()]
    [HasDefaultValue()]
    private string passwordHash = "";
    
    /// <summary>
    /// Held apart from roles; nothing here requires the main role to also be in the Roles set.
    /// </summary>
    private Brarovo.Data.Role mainRole;
    
    [HasDefaultValue()]
    private decimal advance;
    
    private string pin;
    
    private Brarovo.Data.Card authCard;
    
    private System.Nullable<System.DateTime> passwordExpirationDate;
    
    private string passwordHashPrefix;
    
    private string externalPin;
    
    private string firstName;
    
    private string middleName;
    
    private string lastName;
    
    private string address;
    
    private string phone;
    
    private string cellPhone;
    
    private Brarovo.Data.PbxAuthorizationSettings pbxAuthorizationSettings;
    
    /// <summary>
    /// A nullable flag defaulting to true, so it has three states: true on a new object, false, or
    /// null once a caller assigns null.
    /// </summary>
    [HasDefaultValue()]
    private System.Nullable<bool> usePriceList = true;
    
    private Brarovo.Data.Gender gender;
    
    private string note;

    private string company;
    
    private string taxpayerIdNumber;
    
    private string snils;
    
    private string accountingReasonCode;
    
    private string gln;
    
    private string businessClassificationCode;
    
    private string economicActivityClassificationCode;
    
    private string bik;
    
    private string bank;
    
    private string bankCity;
    
    private string settlementAccount;
    
    private string correspondentAccount;
    
    private string iban;
    
    private string swiftBic;
    
    private string registrationNumber;
    
    private string legalAddress;
    
    private string actualAddress;
    
    private Brarovo.Data.Account bankStatementCorrespondentAccount;
    
    private Brarovo.Data.CashFlowCategory bankStatementCashFlowCategory;
    
    private string licenseActivityType;
    
    private System.Nullable<System.DateTime> hireDate;
    
    private string hireDocumentNumber;
    
    private Brarovo.Data.DateInfo activationDate;
    
    private Brarovo.Data.DateInfo deactivationDate;
    
    private string blockReason;
    
    private Brarovo.Data.DateInfo birthday;
    
    private string email;

    private System.Nullable<int> paymentDelay;
    
    private Brarovo.Data.WeekDays paymentWeekday;
    
    private Brarovo.Data.AllowableDeviationAction deviationAction;
    
    /// <summary>
    /// Readonly and never null. The Properties getter carries the same Obsolete attribute, so code
    /// that reads it compiles with a warning.
    /// </summary>
    [System.ObsoleteAttribute("Deprecated in Java code")]
    [NotNullField()]
    [HasDefaultValue()]
    private readonly System.Collections.Generic.Dictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
    
    /// <summary>
    /// Three-state like usePriceList; it starts true and may later be set to false or null.
    /// </summary>
    [HasDefaultValue()]
    private System.Nullable<bool> allowInvoiceIncomeNotInPriceList = true;
    
    private Brarovo.Data.DepartmentEntity preferredDepartment;
    
    /// <summary>
    /// Unlike roles, this set, responsibilityDepartments and medicalAnalysis start null and have
    /// setters. Readers must handle null, and a setter call replaces the whole set reference.
    /// </summary>
    private System.Collections.Generic.HashSet<Brarovo.Data.DepartmentEntity> assignedToDepartments;
    
    private System.Collections.Generic.HashSet<Brarovo.Data.DepartmentEntity> responsibilityDepartments;
    
    private Brarovo.Data.JurPerson jurPerson;
    
    [HasDefaultValue()]
    private bool personalDataConsent;
    
    /// <summary>
    /// Defaults to true, unlike most flags in this class, so a new user starts with this
    /// restriction switched on.
    /// </summary>
    [HasDefaultValue()]
    private bool dontAllowOperationsWithoutCard = true;
    
    private Brarovo.Data.PassportInfo passportInfo;
    
    [HasDefaultValue()]
    private bool representsStore;
    
    [HasDefaultValue()]
    private bool representsFranchiseConnectionGroup;
    
    /// <summary>
    /// Nullable id kept beside representedFranchiseOuterEntityType. No code here keeps the two
    /// consistent with each other or with the two Represents flags above.
    /// </summary>
    private System.Nullable<System.Guid> representedFranchiseOuterEntityId;
    
    private Brarovo.Data.FranchiseOuterEntityType representedFranchiseOuterEntityType;
    
    /// <summary>
    /// Readonly and never null, like properties, but not marked Obsolete.
    /// </summary>
    [HasDefaultValue()]
    [NotNullField()]
    private readonly System.Collections.Generic.Dictionary<string, string> publicExternalData = new System.Collections.Generic.Dictionary<string, string>();
    
    private Brarovo.Data.ClientPriceCategory priceCategory;
    
    private Brarovo.Data.Conception conception;
    
    private Brarovo.Data.SavedImageInfo photo;
    
    private Brarovo.Data.SupplierType supplierType;
    
    private Brarovo.Data.FfdAgentType ffdAgentType;
    
    private System.Collections.Generic.HashSet<Brarovo.Data.MedicalAnalysis> medicalAnalysis;
    
    private Brarovo.Data.CookingPlaceType cookWorkPlace;
    
    /// <summary>
    /// Has no initializer; it receives its value from the two id constructors or from the EdiSystem
    /// setter, which rejects null.
    /// </summary>
    [NotNullField()]
    private Brarovo.Data.EdiSystem ediSystem;
    
    private System.Nullable<System.DateTime> fireDate;
    
    private System.Nullable<int> eulaLastAcceptedVersion;
    
    private System.Nullable<System.DateTime> eulaLastAcceptedDate;

    /// <summary>
    /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
    /// </summary>
    [System.ObsoleteAttribute(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public User() {
    }
    
    /// <summary>
    /// Passes id and name to SimplePermissionOwner, then stores the main role, PIN, card and EDI
    /// system directly in the fields.
    /// </summary>
    public User(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.Role mainRole, string pin, Brarovo.Data.Card authCard, EdiSystem ediSystem) : 
        base(id, name) {
      this.mainRole = mainRole;
      this.pin = pin;
      this.authCard = authCard;
      this.ediSystem = ediSystem;
    }

    /// <summary>
    /// Shorter form: mainRole, pin and authCard stay null, and every other field keeps its
    /// initializer default.
    /// </summary>
    public User(System.Guid id, Brarovo.Data.LocalizableValue name, EdiSystem ediSystem) : 
        base(id, name) {
      this.ediSystem = ediSystem;
    }

    public bool Supplier {
      get {
        return this.supplier;
      }
      set {
        this.supplier = value;
      }
    }
    
    public bool Employee {
      get {
        return this.employee;
      }
      set {
        this.employee = value;
      }
    }
    
    public bool Client {
      get {
        return this.client;
      }
      set {
        this.client = value;
      }
    }
    
    public bool PluginUser {
      get {
        return this.pluginUser;
      }
      set {
        this.pluginUser = value;
      }
    }
    
    public bool System {
      get {
        return this.system;
      }
      set {
        this.system = value;
      }
    }
    
    public bool SupportUser {
      get {
        return this.supportUser;
      }
      set {
        this.supportUser = value;
      }
    }
    
    public string Code {
      get {
        return this.code;
      }
      set {
        // Rejects null with an ArgumentNullException naming "value"; an empty string is accepted.
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.code = value;
      }
    }
    
    public Brarovo.Data.Role MainRole {
      get {
        return this.mainRole;
      }
      set {
        this.mainRole = value;
      }
    }
    
    /// <summary>
    /// Get-only: callers edit roles through the returned live set, but cannot swap the set itself.
    /// </summary>
    public System.Collections.Generic.HashSet<Brarovo.Data.Role> Roles {
      get {
        return this.roles;
      }
    }
    
    public decimal Advance {
      get {
        return this.advance;
      }
      set {
        this.advance = value;
      }
    }

    public string Pin {
      get {
        return this.pin;
      }
      set {
        this.pin = value;
      }
    }
    
    public Brarovo.Data.Card AuthCard {
      get {
        return this.authCard;
      }
      set {
        this.authCard = value;
      }
    }
    
    public string LoginName {
      get {
        return this.loginName;
      }
      set {
        // Same null rule as Code, so the login name is never null after construction or
        // assignment.
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.loginName = value;
      }
    }
    
    public string PasswordHash {
      get {
        return this.passwordHash;
      }
      set {
        // Stores the text as given; this class does no hashing and does not combine it with
        // PasswordHashPrefix.
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.passwordHash = value;
      }
    }
    
    public System.Nullable<System.DateTime> PasswordExpirationDate {
      get {
        return this.passwordExpirationDate;
      }
      set {
        this.passwordExpirationDate = value;
      }
    }
    
    public string PasswordHashPrefix {
      get {
        return this.passwordHashPrefix;
      }
      set {
        this.passwordHashPrefix = value;
      }
    }

    public string ExternalPin {
      get {
        return this.externalPin;
      }
      set {
        this.externalPin = value;
      }
    }
    
    public string FirstName {
      get {
        return this.firstName;
      }
      set {
        this.firstName = value;
      }
    }
    
    public string MiddleName {
      get {
        return this.middleName;
      }
      set {
        this.middleName = value;
      }
    }
    
    public string LastName {
      get {
        return this.lastName;
      }
      set {
        this.lastName = value;
      }
    }
    
    public string Address {
      get {
        return this.address;
      }
      set {
        this.address = value;
      }
    }

    public string Phone {
      get {
        return this.phone;
      }
      set {
        this.phone = value;
      }
    }
    
    public string CellPhone {
      get {
        return this.cellPhone;
      }
      set {
        this.cellPhone = value;
      }
    }
    
    public Brarovo.Data.PbxAuthorizationSettings PbxAuthorizationSettings {
      get {
        return this.pbxAuthorizationSettings;
      }
      set {
        this.pbxAuthorizationSettings = value;
      }
    }
    
    public System.Nullable<bool> UsePriceList {
      get {
        return this.usePriceList;
      }
      set {
        this.usePriceList = value;
      }
    }

    public Brarovo.Data.Gender Gender {
      get {
        return this.gender;
      }
      set {
        this.gender = value;
      }
    }

    public string Note {
      get {
        return this.note;
      }
      set {
        this.note = value;
      }
    }

    public string Company {
      get {
        return this.company;
      }
      set {
        this.company = value;
      }
    }

    public string TaxpayerIdNumber {
      get {
        return this.taxpayerIdNumber;
      }
      set {
        this.taxpayerIdNumber = value;
      }
    }

    public string Snils {
      get {
        return this.snils;
      }
      set {
        this.snils = value;
      }
    }

    public string AccountingReasonCode {
      get {
        return this.accountingReasonCode;
      }
      set {
        this.accountingReasonCode = value;
      }
    }

    public string Gln {
      get {
        return this.gln;
      }
      set {
        this.gln = value;
      }
    }

    public string BusinessClassificationCode {
      get {
        return this.businessClassificationCode;
      }
      set {
        this.businessClassificationCode = value;
      }
    }

    public string EconomicActivityClassificationCode {
      get {
        return this.economicActivityClassificationCode;
      }
      set {
        this.economicActivityClassificationCode = value;
      }
    }

    public string Bik {
      get {
        return this.bik;
      }
      set {
        this.bik = value;
      }
    }

    public string Bank {
      get {
        return this.bank;
      }
      set {
        this.bank = value;
      }
    }

    public string BankCity {
      get {
        return this.bankCity;
      }
      set {
        this.bankCity = value;
      }
    }

    public string SettlementAccount {
      get {
        return this.settlementAccount;
      }
      set {
        this.settlementAccount = value;
      }
    }

    public string CorrespondentAccount {
      get {
        return this.correspondentAccount;
      }
      set {
        this.correspondentAccount = value;
      }
    }

    public string Iban {
      get {
        return this.iban;
      }
      set {
        this.iban = value;
      }
    }

    public string SwiftBic {
      get {
        return this.swiftBic;
      }
      set {
        this.swiftBic = value;
      }
    }
    
    public string RegistrationNumber {
      get {
        return this.registrationNumber;
      }
      set {
        this.registrationNumber = value;
      }
    }
    
    public string LegalAddress {
      get {
        return this.legalAddress;
      }
      set {
        this.legalAddress = value;
      }
    }
    
    public string ActualAddress {
      get {
        return this.actualAddress;
      }
      set {
        this.actualAddress = value;
      }
    }
    
    public Brarovo.Data.Account BankStatementCorrespondentAccount {
      get {
        return this.bankStatementCorrespondentAccount;
      }
      set {
        this.bankStatementCorrespondentAccount = value;
      }
    }
    
    public Brarovo.Data.CashFlowCategory BankStatementCashFlowCategory {
      get {
        return this.bankStatementCashFlowCategory;
      }
      set {
        this.bankStatementCashFlowCategory = value;
      }
    }
    
    public string LicenseActivityType {
      get {
        return this.licenseActivityType;
      }
      set {
        this.licenseActivityType = value;
      }
    }
    
    public System.Nullable<System.DateTime> HireDate {
      get {
        return this.hireDate;
      }
      set {
        this.hireDate = value;
      }
    }
    
    public string HireDocumentNumber {
      get {
        return this.hireDocumentNumber;
      }
      set {
        this.hireDocumentNumber = value;
      }
    }

    public DateInfo ActivationDate {
      get {
        return this.activationDate;
      }
      set {
        this.activationDate = value;
      }
    }
    
    public DateInfo DeactivationDate {
      get {
        return this.deactivationDate;
      }
      set {
        this.deactivationDate = value;
      }
    }
    
    public string BlockReason {
      get {
        return this.blockReason;
      }
      set {
        this.blockReason = value;
      }
    }
    
    public DateInfo Birthday {
      get {
        return this.birthday;
      }
      set {
        this.birthday = value;
      }
    }
    
    public string Email {
      get {
        return this.email;
      }
      set {
        this.email = value;
      }
    }
    
    public System.Nullable<int> PaymentDelay {
      get {
        return this.paymentDelay;
      }
      set {
        this.paymentDelay = value;
      }
    }
    
    public Brarovo.Data.WeekDays PaymentWeekday {
      get {
        return this.paymentWeekday;
      }
      set {
        this.paymentWeekday = value;
      }
    }

    public Brarovo.Data.AllowableDeviationAction DeviationAction {
      get {
        return this.deviationAction;
      }
      set {
        this.deviationAction = value;
      }
    }
    
    public System.Nullable<bool> AllowInvoiceIncomeNotInPriceList {
      get {
        return this.allowInvoiceIncomeNotInPriceList;
      }
      set {
        this.allowInvoiceIncomeNotInPriceList = value;
      }
    }

    public Brarovo.Data.DepartmentEntity PreferredDepartment {
      get {
        return this.preferredDepartment;
      }
      set {
        this.preferredDepartment = value;
      }
    }
    
    /// <summary>
    /// The setter replaces the whole set and accepts null, so a reader may get null or a set shared
    /// with whoever assigned it.
    /// </summary>
    public System.Collections.Generic.HashSet<Brarovo.Data.DepartmentEntity> AssignedToDepartments {
      get {
        return this.assignedToDepartments;
      }
      set {
        this.assignedToDepartments = value;
      }
    }
    
    public System.Collections.Generic.HashSet<Brarovo.Data.DepartmentEntity> ResponsibilityDepartments {
      get {
        return this.responsibilityDepartments;
      }
      set {
        this.responsibilityDepartments = value;
      }
    }
    
    public Brarovo.Data.JurPerson JurPerson {
      get {
        return this.jurPerson;
      }
      set {
        this.jurPerson = value;
      }
    }
    
    public bool PersonalDataConsent {
      get {
        return this.personalDataConsent;
      }
      set {
        this.personalDataConsent = value;
      }
    }

    public bool DontAllowOperationsWithoutCard {
      get {
        return this.dontAllowOperationsWithoutCard;
      }
      set {
        this.dontAllowOperationsWithoutCard = value;
      }
    }
    
    public Brarovo.Data.PassportInfo PassportInfo {
      get {
        return this.passportInfo;
      }
      set {
        this.passportInfo = value;
      }
    }

    public bool RepresentsStore {
      get {
        return this.representsStore;
      }
      set {
        this.representsStore = value;
      }
    }
    
    public bool RepresentsFranchiseConnectionGroup {
      get {
        return this.representsFranchiseConnectionGroup;
      }
      set {
        this.representsFranchiseConnectionGroup = value;
      }
    }
    
    public System.Nullable<System.Guid> RepresentedFranchiseOuterEntityId {
      get {
        return this.representedFranchiseOuterEntityId;
      }
      set {
        this.representedFranchiseOuterEntityId = value;
      }
    }
    
    public Brarovo.Data.FranchiseOuterEntityType RepresentedFranchiseOuterEntityType {
      get {
        return this.representedFranchiseOuterEntityType;
      }
      set {
        this.representedFranchiseOuterEntityType = value;
      }
    }
    
    [System.ObsoleteAttribute("Deprecated in Java code")]
    public System.Collections.Generic.Dictionary<string, string> Properties {
      get {
        return this.properties;
      }
    }
    
    /// <summary>
    /// Live dictionary; entries are added and removed in place, since the reference itself can't
    /// change.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, string> PublicExternalData {
      get {
        return this.publicExternalData;
      }
    }

    public Brarovo.Data.ClientPriceCategory PriceCategory {
      get {
        return this.priceCategory;
      }
      set {
        this.priceCategory = value;
      }
    }

    public Brarovo.Data.Conception Conception {
      get {
        return this.conception;
      }
      set {
        this.conception = value;
      }
    }
    
    public Brarovo.Data.SavedImageInfo Photo {
      get {
        return this.photo;
      }
      set {
        this.photo = value;
      }
    }
    
    public Brarovo.Data.SupplierType SupplierType {
      get {
        return this.supplierType;
      }
      set {
        this.supplierType = value;
      }
    }
    
    public Brarovo.Data.FfdAgentType FfdAgentType {
      get {
        return this.ffdAgentType;
      }
      set {
        this.ffdAgentType = value;
      }
    }

    public System.Collections.Generic.HashSet<Brarovo.Data.MedicalAnalysis> MedicalAnalysis {
      get {
        return this.medicalAnalysis;
      }
      set {
        this.medicalAnalysis = value;
      }
    }

    public Brarovo.Data.CookingPlaceType CookWorkPlace {
      get {
        return this.cookWorkPlace;
      }
      set {
        this.cookWorkPlace = value;
      }
    }

    public Brarovo.Data.EdiSystem EdiSystem {
      get {
        return this.ediSystem;
      }
      set {
        // Same null rule as Code and LoginName.
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.ediSystem = value;
      }
    }

    public System.Nullable<System.DateTime> FireDate {
      get {
        return this.fireDate;
      }
      set {
        this.fireDate = value;
      }
    }

    public System.Nullable<int> EulaLastAcceptedVersion {
      get {
        return this.eulaLastAcceptedVersion;
      }
      set {
        this.eulaLastAcceptedVersion = value;
      }
    }

    public System.Nullable<System.DateTime> EulaLastAcceptedDate {
      get {
        return this.eulaLastAcceptedDate;
      }
      set {
        this.eulaLastAcceptedDate = value;
      }
    }
  }
  
  /// <summary>
  /// Pairs a validation type with a message. Both are freely settable, and no member ties one to
  /// the other.
  /// </summary>
  [DataClass("UserValidationInfo")]
  public class UserValidationInfo {
    
    private Brarovo.Data.UserValidationType type;
    
    private string message;

    /// <summary>
    /// Leaves both fields unassigned; other code uses the two-argument constructor.
    /// </summary>
    protected UserValidationInfo() {
    }
    
    public UserValidationInfo(Brarovo.Data.UserValidationType type, string message) {
      this.type = type;
      this.message = message;
    }

    public Brarovo.Data.UserValidationType Type {
      get {
        return this.type;
      }
      set {
        this.type = value;
      }
    }

    public string Message {
      get {
        return this.message;
      }
      set {
        this.message = value;
      }
    }
  }
  /// <summary>
  /// No constructor is declared, so C# supplies a public parameterless one. User and validationInfo
  /// stay null until set, and nothing ties the validation info to the user stored with it.
  /// </summary>
  [DataClass("UserWithValidationInfo")]
  public class UserWithValidationInfo {
    
    private User user;
    
    private UserValidationInfo validationInfo;
    
    public User User {
      get {
        return this.user;
      }
      set {
        this.user = value;
      }
    }
    
    public UserValidationInfo ValidationInfo {
      get {
        return this.validationInfo;
      }
      set {
        this.validationInfo = value;
      }
    }
  }

  /// <summary>
  /// Same enum-like pattern as SupplierType, with four instances; Parse, VALUES and the static
  /// fields list the same names.
  /// </summary>
  [DataClass("VatInvoiceNumberCounterResetPeriodType")]
  [EnumClass()]
  public class VatInvoiceNumberCounterResetPeriodType : LocalizableName<Brarovo.Data.VatInvoiceNumberCounterResetPeriodType> {
    
    private readonly string __value;
    
    private readonly string __nameResId;
    
    private VatInvoiceNumberCounterResetPeriodType(string __value) {
      this.__value = __value;
      // Example: the MONTHLY instance gets the key
      // "VATINVOICENUMBERCOUNTERRESETPERIODTYPE_NAME_MONTHLY".
      this.__nameResId = ("VATINVOICENUMBERCOUNTERRESETPERIODTYPE_NAME_" + __value);
    }
    
    /// <exception cref="System.ArgumentException">Thrown when value does not match any enum constant</exception>
    public static Brarovo.Data.VatInvoiceNumberCounterResetPeriodType Parse(string value) {
      // Exact, case-sensitive match: "WEEKLY" returns WEEKLY, while "Weekly", any other text or
      // null ends in ArgumentException.
      switch (value) {
        case "NEVER":
          return Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.NEVER;
        case "WEEKLY":
          return Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.WEEKLY;
        case "MONTHLY":
          return Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.MONTHLY;
        case "ANNUALLY":
          return Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.ANNUALLY;
        default:
          throw new System.ArgumentException(("Undefined enum constant:" + value));
      }
    }
    
    /// <summary>
    /// A new four-element array on each read, with NEVER first and ANNUALLY last; changing it
    /// affects only the caller's copy.
    /// </summary>
    public static Brarovo.Data.VatInvoiceNumberCounterResetPeriodType[] VALUES {
      get {
        return new VatInvoiceNumberCounterResetPeriodType[] {
                    Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.NEVER,
                    Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.WEEKLY,
                    Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.MONTHLY,
                    Brarovo.Data.VatInvoiceNumberCounterResetPeriodType.ANNUALLY};
      }
    }
    
    /// <summary>
    /// Returns the text Parse accepts, so Parse(x._Value) returns x for each of the four instances.
    /// </summary>
    public string _Value {
      get {
        return this.__value;
      }
    }
    
    public override string NameResId {
      get {
        return this.__nameResId;
      }
    }
    
    /// <summary>
    /// Static initializers run before any of these fields is first read, so Parse and VALUES always
    /// see all four instances assigned.
    /// </summary>
    public static readonly Brarovo.Data.VatInvoiceNumberCounterResetPeriodType NEVER = new Brarovo.Data.VatInvoiceNumberCounterResetPeriodType("NEVER");
    
    public static readonly Brarovo.Data.VatInvoiceNumberCounterResetPeriodType WEEKLY = new Brarovo.Data.VatInvoiceNumberCounterResetPeriodType("WEEKLY");
    
    public static readonly Brarovo.Data.VatInvoiceNumberCounterResetPeriodType MONTHLY = new Brarovo.Data.VatInvoiceNumberCounterResetPeriodType("MONTHLY");
    
    public static readonly Brarovo.Data.VatInvoiceNumberCounterResetPeriodType ANNUALLY = new Brarovo.Data.VatInvoiceNumberCounterResetPeriodType("ANNUALLY");
  }

  /// <summary>
  /// Plain settings holder. needPrintServiceChequeOnPayOut and isGreaterThanDebtSumAllowed start
  /// true, the other flags start false, and both thresholds start at zero.
  /// </summary>
  [DataClass("WaiterDebtSettings")]
  public class WaiterDebtSettings {
    
    private Brarovo.Data.PayInOutType payInType;
    
    private Brarovo.Data.PayInOutType payOutType;
    
    private Brarovo.Data.PayInOutType payOutForCourierChangeType;
    
    [HasDefaultValue()]
    private bool needPrintServiceChequeOnPayOut = true;
    
    [HasDefaultValue()]
    private bool isExactSumAllowed;
    
    [HasDefaultValue()]
    private bool isGreaterThanDebtSumAllowed = true;
    
    [HasDefaultValue()]
    private bool isWaiterDebtAllowed;
    
    [HasDefaultValue()]
    private bool isCourierDebtAllowed;
    
    [HasDefaultValue()]
    private bool checkSumDebtForCourier;
    
    /// <summary>
    /// The setters store any decimal as given. No code here checks the sign, or how the warning
    /// threshold compares with the blocking one.
    /// </summary>
    [HasDefaultValue()]
    private decimal warningThresholdOfDebtSumForCourier;
    
    [HasDefaultValue()]
    private decimal blockingThresholdOfDebtSumForCourier;

    /// <summary>
    /// Leaves the three pay types unassigned, while flags and thresholds keep their field defaults.
    /// </summary>
    protected WaiterDebtSettings() {
    }
    
    /// <summary>
    /// Takes only the three pay-in and pay-out types; every flag and threshold keeps the default
    /// set in its field.
    /// </summary>
    public WaiterDebtSettings(Brarovo.Data.PayInOutType payInType, Brarovo.Data.PayInOutType payOutType, Brarovo.Data.PayInOutType payOutForCourierChangeType) {
      this.payInType = payInType;
      this.payOutType = payOutType;
      this.payOutForCourierChangeType = payOutForCourierChangeType;
    }

    public Brarovo.Data.PayInOutType PayInType {
      get {
        return this.payInType;
      }
      set {
        this.payInType = value;
      }
    }

    public Brarovo.Data.PayInOutType PayOutType {
      get {
        return this.payOutType;
      }
      set {
        this.payOutType = value;
      }
    }

    public Brarovo.Data.PayInOutType PayOutForCourierChangeType {
      get {
        return this.payOutForCourierChangeType;
      }
      set {
        this.payOutForCourierChangeType = value;
      }
    }
    
    public bool NeedPrintServiceChequeOnPayOut {
      get {
        return this.needPrintServiceChequeOnPayOut;
      }
      set {
        this.needPrintServiceChequeOnPayOut = value;
      }
    }
    
    public bool IsExactSumAllowed {
      get {
        return this.isExactSumAllowed;
      }
      set {
        this.isExactSumAllowed = value;
      }
    }
    
    public bool IsGreaterThanDebtSumAllowed {
      get {
        return this.isGreaterThanDebtSumAllowed;
      }
      set {
        this.isGreaterThanDebtSumAllowed = value;
      }
    }
    
    public bool IsWaiterDebtAllowed {
      get {
        return this.isWaiterDebtAllowed;
      }
      set {
        this.isWaiterDebtAllowed = value;
      }
    }

    public bool IsCourierDebtAllowed {
      get {
        return this.isCourierDebtAllowed;
      }
      set {
        this.isCourierDebtAllowed = value;
      }
    }

    public bool CheckSumDebtForCourier {
      get {
        return this.checkSumDebtForCourier;
      }
      set {
        this.checkSumDebtForCourier = value;
      }
    }

    public decimal WarningThresholdOfDebtSumForCourier {
      get {
        return this.warningThresholdOfDebtSumForCourier;
      }
      set {
        this.warningThresholdOfDebtSumForCourier = value;
      }
    }

    public decimal BlockingThresholdOfDebtSumForCourier {
      get {
        return this.blockingThresholdOfDebtSumForCourier;
      }
      set {
        this.blockingThresholdOfDebtSumForCourier = value;
      }
    }
  }
  
  /// <summary>
  /// Address holder implementing IAddress. House and street are the NotNull parts: house starts as
  /// a non-null string, street has no initializer, and both setters reject null. The remaining
  /// fields are optional and unchecked.
  /// </summary>
  [DataClass("Address")]
  public class Address : IAddress {
    
    private bool isMainAddress;
    
    private string line1;
    
    private string line2;
    
    [HasDefaultValue()]
    [NotNullField()]
    private string house = "";
    
    private string building;
    
    private string flat;
    
    private string entrance;
    
    private string floor;
    
    private string doorphone;
    
    private string additionalInfo;
    
    /// <summary>
    /// No initializer; it is set by either constructor or by the Street setter, which rejects null.
    /// </summary>
    [NotNullField()]
    private Brarovo.Data.Street street;
    
    private Brarovo.Data.Region region;
    
    private string externalCartographyId;
    
    private string index;
    
    private string hintTitle;
    
    private string hintSubtitle;
    
    /// <summary>
    /// Nullable, so a missing distance is kept distinct from zero.
    /// </summary>
    private System.Nullable<int> distance;

    /// <summary>
    /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
    /// </summary>
    [System.ObsoleteAttribute(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public Address() {
    }
    
    /// <summary>
    /// Stores every argument directly in its field, with no checks.
    /// </summary>
    public Address(bool isMainAddress, string line1, string line2, string house, string building, string flat, string entrance, string floor, string doorphone, string additionalInfo, Brarovo.Data.Street street, Brarovo.Data.Region region, string externalCartographyId, string index, string hintTitle, string hintSubtitle, System.Nullable<int> distance) {
      this.isMainAddress = isMainAddress;
      this.line1 = line1;
      this.line2 = line2;
      this.house = house;
      this.building = building;
      this.flat = flat;
      this.entrance = entrance;
      this.floor = floor;
      this.doorphone = doorphone;
      this.additionalInfo = additionalInfo;
      this.street = street;
      this.region = region;
      this.externalCartographyId = externalCartographyId;
      this.index = index;
      this.hintTitle = hintTitle;
      this.hintSubtitle = hintSubtitle;
      this.distance = distance;
    }
    
    /// <summary>
    /// Minimal form: only house and street are set, isMainAddress stays false, and every other
    /// field stays null.
    /// </summary>
    public Address(string house, Brarovo.Data.Street street) {
      this.house = house;
      this.street = street;
    }

    public bool IsMainAddress {
      get {
        return this.isMainAddress;
      }
      set {
        this.isMainAddress = value;
      }
    }
    
    public string Line1 {
      get {
        return this.line1;
      }
      set {
        this.line1 = value;
      }
    }
    
    public string Line2 {
      get {
        return this.line2;
      }
      set {
        this.line2 = value;
      }
    }
    
    public string House {
      get {
        return this.house;
      }
      set {
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.house = value;
      }
    }
    
    public string Building {
      get {
        return this.building;
      }
      set {
        this.building = value;
      }
    }
    
    public string Flat {
      get {
        return this.flat;
      }
      set {
        this.flat = value;
      }
    }
    
    public string Entrance {
      get {
        return this.entrance;
      }
      set {
        this.entrance = value;
      }
    }
    
    public string Floor {
      get {
        return this.floor;
      }
      set {
        this.floor = value;
      }
    }
    
    public string Doorphone {
      get {
        return this.doorphone;
      }
      set {
        this.doorphone = value;
      }
    }
    
    public string AdditionalInfo {
      get {
        return this.additionalInfo;
      }
      set {
        this.additionalInfo = value;
      }
    }
    
    public Brarovo.Data.Street Street {
      get {
        return this.street;
      }
      set {
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.street = value;
      }
    }
    
    public Brarovo.Data.Region Region {
      get {
        return this.region;
      }
      set {
        this.region = value;
      }
    }
    
    public string ExternalCartographyId {
      get {
        return this.externalCartographyId;
      }
      set {
        this.externalCartographyId = value;
      }
    }
    
    public string Index {
      get {
        return this.index;
      }
      set {
        this.index = value;
      }
    }
    
    public string HintTitle {
      get {
        return this.hintTitle;
      }
      set {
        this.hintTitle = value;
      }
    }
    
    public string HintSubtitle {
      get {
        return this.hintSubtitle;
      }
      set {
        this.hintSubtitle = value;
      }
    }
    
    public System.Nullable<int> Distance {
      get {
        return this.distance;
      }
      set {
        this.distance = value;
      }
    }

  }
  
  /// <summary>
  /// Root entity for a city: a name that is never null, plus three optional strings with unchecked
  /// setters.
  /// </summary>
  [RootEntity()]
  [DataClass("City")]
  public class City : PersistedEntity {
    
    [HasDefaultValue()]
    [NotNullField()]
    private string name = "";
    
    private string phoneCodes;
    
    private string externalId;
    
    private string additionalInfo;

    /// <summary>
    /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
    /// </summary>
    [System.ObsoleteAttribute(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public City() {
    }
    
    /// <summary>
    /// Stores the name directly in the field; the rest stay null.
    /// </summary>
    public City(System.Guid id, string name) : 
        base(id) {
      this.name = name;
    }

    public string Name {
      get {
        return this.name;
      }
      set {
        // Same null rule as the other NotNull setters; an empty name is accepted.
        if ((value == null)) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        this.name = value;
      }
    }

    public string PhoneCodes {
      get {
        return this.phoneCodes;
      }
      set {
        this.phoneCodes = value;
      }
    }
    
    public string ExternalId {
      get {
        return this.externalId;
      }
      set {
        this.externalId = value;
      }
    }
    
    public string AdditionalInfo {
      get {
        return this.additionalInfo;
      }
      set {
        this.additionalInfo = value;
      }
    }
  }
}
