/*
 * Defines a fixed set of transaction kinds as shared static instances of a class whose constructor
 * is private, so no new kinds can be created at run time. Each instance holds a name, a short
 * code, several flags, a set of field names read from an inline XML string, and the part types for
 * the two sides of an entry. The constructor builds both localization keys from the name. Parse
 * maps a stored name back to its instance, and VALUES lists every instance in declaration order.
 * Both are hand-written lists, so they must stay in step with the field declarations at the end of
 * the class.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;

namespace Brarovo.Data {

/// <summary>
/// The only instances of this enum-like class are the public static readonly fields, because the
/// constructor is private and no other member calls it. Parse returns those same field objects, so
/// a parsed value is the identical object as the matching field.
/// </summary>
[global::Brarovo.Framework.Data.DataClassAttribute("TransactionType")]
[global::Brarovo.Framework.Data.EnumClassAttribute]
public class TransactionType :LocalizableName<TransactionType>, ILocalizableShortName {

/// <summary>
/// A short code that differs from the name. For example, CASH_CORRECTION has the code "CORR" and
/// OPENING_BALANCE has "OPNBAL". Among the declared instances these codes are all distinct and none
/// is longer than six characters. Parse does not accept them, so Parse("CORR") throws.
/// </summary>
private readonly string id;
/// <summary>
/// Among the declared instances, every kind with AutoDoc set has this false, and every kind with
/// Manual set has this true. INCENTIVE_PAYMENT is the only kind with AutoNoDoc set that also has
/// this true.
/// </summary>
private readonly bool replicated;
/// <summary>
/// Every kind with Manual set also has this true. TARIFF_PERCENT is the only declared kind that is
/// editable without being manual, and it is also not replicated.
/// </summary>
private readonly bool editable;
/// <summary>
/// Filled once per instance from the XML string in its declaration. It does not depend on Editable:
/// CASH has Editable false yet lists cashFlowCategory, conception and comment here.
/// </summary>
private readonly HashSet<string> editableFields;
/// <summary>
/// In the declared instances AutoDoc and AutoNoDoc are never both true. AutoNoDoc is set only for
/// STORE_COST_CORRECTION, TARIFF_HOUR, INCENTIVE_PAYMENT and TARIFF_PERCENT.
/// </summary>
private readonly bool autoDoc;
private readonly bool autoNoDoc;
/// <summary>
/// Front and Manual can both be set on one kind. PAYIN, PAYOUT, PENALTY and BONUS set both, so code
/// that branches on one of them cannot treat the other as false.
/// </summary>
private readonly bool front;
private readonly bool manual;
/// <summary>
/// The from and to sides are given separately and are often different. For example, INVOICE goes
/// from ACCOUNT to STORE_COST_AFFECTED, and WRITEOFF goes from STORE to ACCOUNT. ANY appears only
/// on both sides of CUSTOM and on the to side of the two scheduled-payment kinds.
/// </summary>
private readonly AccountingTransactionPartType fromPartType;
private readonly AccountingTransactionPartType toPartType;
/// <summary>
/// The name, spelled exactly like the static field that holds the instance. It is the string Parse
/// matches and the suffix of both resource keys.
/// </summary>
private readonly string __value;
/// <summary>
/// Computed once in the constructor, so the NameResId getter only returns the stored string.
/// </summary>
private readonly string __nameResId;
private readonly string __shortNameResId;

/// <summary>
/// The arguments are positional: name, short code, replicated, editable, the field-name set,
/// autoDoc, autoNoDoc, front, manual, from part type, to part type. Seven of them are bool or
/// string values in a row, so two swapped arguments of the same type still compile, and each
/// declaration below has to be checked against this order.
/// </summary>
private TransactionType(string __value, string id, bool replicated, bool editable, HashSet<string> editableFields, bool autoDoc, bool autoNoDoc, bool front, bool manual, AccountingTransactionPartType fromPartType, AccountingTransactionPartType toPartType)
{
	// The name must be stored before the two keys are built, since both keys are built from it.
	this.__value = __value;
	// Prefix plus name. For the CASH instance this gives "TRANSACTIONTYPE_NAME_CASH", and the next
	// line gives "TRANSACTIONTYPE_SHORTNAME_CASH".
	this.__nameResId = "TRANSACTIONTYPE_NAME_" + __value;
	this.__shortNameResId = "TRANSACTIONTYPE_SHORTNAME_" + __value;
	this.id = id;
	this.replicated = replicated;
	this.editable = editable;
	// The set passed in is kept as is. EditableFields later returns this same reference.
	this.editableFields = editableFields;
	this.autoDoc = autoDoc;
	this.autoNoDoc = autoNoDoc;
	this.front = front;
	this.manual = manual;
	this.fromPartType = fromPartType;
	this.toPartType = toPartType;
}

/// <summary>
/// Compares the text by exact, case-sensitive string matching against each name, so "cash" or an
/// extra space falls through to the exception. Because every instance's name equals its field name,
/// Parse(x._Value) returns x for each declared x, which makes the name the form to persist.
/// </summary>
public static TransactionType Parse(string value)
{
	// A new instance needs a case here that returns its field, plus an entry in VALUES. Without
	// the case, Parse throws even for the new kind's own name.
	switch(value)
	{
		case "OPENING_BALANCE": return OPENING_BALANCE;
		case "CUSTOM": return CUSTOM;
		case "CASH": return CASH;
		case "PREPAY_CLOSED": return PREPAY_CLOSED;
		case "PREPAY": return PREPAY;
		case "PREPAY_RETURN": return PREPAY_RETURN;
		case "PREPAY_CLOSED_RETURN": return PREPAY_CLOSED_RETURN;
		case "TIPS": return TIPS;
		case "AGGREGATOR_COMMISSION": return AGGREGATOR_COMMISSION;
		case "REVENUE_RETURN": return REVENUE_RETURN;
		case "DISCOUNT": return DISCOUNT;
		case "CARD": return CARD;
		case "CREDIT": return CREDIT;
		case "PAYIN": return PAYIN;
		case "PAYOUT": return PAYOUT;
		case "PAY_COLLECTION": return PAY_COLLECTION;
		case "CASH_CORRECTION": return CASH_CORRECTION;
		case "INVENTORY_CORRECTION": return INVENTORY_CORRECTION;
		case "STORE_COST_CORRECTION": return STORE_COST_CORRECTION;
		case "CASH_SURPLUS": return CASH_SURPLUS;
		case "CASH_SHORTAGE": return CASH_SHORTAGE;
		case "PENALTY": return PENALTY;
		case "BONUS": return BONUS;
		case "INVOICE": return INVOICE;
		case "INCOMING_RETURNED_INVOICE": return INCOMING_RETURNED_INVOICE;
		case "INCOMING_RETURNED_INVOICE_RETURN_GOOD": return INCOMING_RETURNED_INVOICE_RETURN_GOOD;
		case "INCOMING_RETURNED_INVOICE_REVENUE": return INCOMING_RETURNED_INVOICE_REVENUE;
		case "NDS_INCOMING": return NDS_INCOMING;
		case "NDS_SALES": return NDS_SALES;
		case "LOCAL_TAX_SALES": return LOCAL_TAX_SALES;
		case "SALES_REVENUE": return SALES_REVENUE;
		case "OUTGOING_INVOICE": return OUTGOING_INVOICE;
		case "OUTGOING_INVOICE_REVENUE": return OUTGOING_INVOICE_REVENUE;
		case "RETURNED_INVOICE": return RETURNED_INVOICE;
		case "RETURNED_INVOICE_COST_AFFECTED": return RETURNED_INVOICE_COST_AFFECTED;
		case "RETURNED_INVOICE_REVENUE": return RETURNED_INVOICE_REVENUE;
		case "WRITEOFF": return WRITEOFF;
		case "SESSION_WRITEOFF": return SESSION_WRITEOFF;
		case "TRANSFER": return TRANSFER;
		case "TRANSFORMATION": return TRANSFORMATION;
		case "TARIFF_HOUR": return TARIFF_HOUR;
		case "ON_THE_HOUSE": return ON_THE_HOUSE;
		case "ADVANCE": return ADVANCE;
		case "INCOMING_SERVICE": return INCOMING_SERVICE;
		case "OUTGOING_SERVICE": return OUTGOING_SERVICE;
		case "INCOMING_SERVICE_PAYMENT": return INCOMING_SERVICE_PAYMENT;
		case "INCOMING_SERVICE_PAYMENT_AUTO": return INCOMING_SERVICE_PAYMENT_AUTO;
		case "OUTGOING_SERVICE_PAYMENT": return OUTGOING_SERVICE_PAYMENT;
		case "INCOMING_SCHEDULED_PAYMENT": return INCOMING_SCHEDULED_PAYMENT;
		case "OUTGOING_SCHEDULED_PAYMENT": return OUTGOING_SCHEDULED_PAYMENT;
		case "IMPORTED_BANK_STATEMENT": return IMPORTED_BANK_STATEMENT;
		case "CLOSE_AT_EMPLOYEE_EXPENSE": return CLOSE_AT_EMPLOYEE_EXPENSE;
		case "INCENTIVE_PAYMENT": return INCENTIVE_PAYMENT;
		case "TARIFF_PERCENT": return TARIFF_PERCENT;
		case "SESSION_ACCEPTANCE": return SESSION_ACCEPTANCE;
		case "EMPLOYEE_CASH_PAYMENT": return EMPLOYEE_CASH_PAYMENT;
		case "EMPLOYEE_PAYMENT": return EMPLOYEE_PAYMENT;
		case "INVOICE_PAYMENT": return INVOICE_PAYMENT;
		case "INVOICE_PAYMENT_AUTO": return INVOICE_PAYMENT_AUTO;
		case "OUTGOING_DOCUMENT_PAYMENT": return OUTGOING_DOCUMENT_PAYMENT;
		case "OUTGOING_SALES_DOCUMENT_PAYMENT": return OUTGOING_SALES_DOCUMENT_PAYMENT;
		case "PRODUCTION": return PRODUCTION;
		case "SALES_RETURN_PAYMENT": return SALES_RETURN_PAYMENT;
		case "SALES_RETURN_WRITEOFF": return SALES_RETURN_WRITEOFF;
		case "DISASSEMBLE": return DISASSEMBLE;
	}
	// Reached for null, empty or unknown text. With null, no case matches, and the concatenation
	// leaves nothing after the colon in the message.
	throw new ArgumentException("Undefined enum constant:" +  value);
}

/// <summary>
/// Builds a new array on every access, so a caller that sorts or overwrites it does not affect
/// other callers. The entries follow the same order as the field declarations and the Parse cases.
/// </summary>
public static TransactionType[] VALUES {
	// The entries are read when this getter runs, after type initialization has assigned every
	// static field, so none of them is null.
	get { return new TransactionType[] { OPENING_BALANCE, CUSTOM, CASH, PREPAY_CLOSED, PREPAY, PREPAY_RETURN, PREPAY_CLOSED_RETURN, TIPS, AGGREGATOR_COMMISSION, REVENUE_RETURN, DISCOUNT, CARD, CREDIT, PAYIN, PAYOUT, PAY_COLLECTION, CASH_CORRECTION, INVENTORY_CORRECTION, STORE_COST_CORRECTION, CASH_SURPLUS, CASH_SHORTAGE, PENALTY, BONUS, INVOICE, INCOMING_RETURNED_INVOICE, INCOMING_RETURNED_INVOICE_RETURN_GOOD, INCOMING_RETURNED_INVOICE_REVENUE, NDS_INCOMING, NDS_SALES, LOCAL_TAX_SALES, SALES_REVENUE, OUTGOING_INVOICE, OUTGOING_INVOICE_REVENUE, RETURNED_INVOICE, RETURNED_INVOICE_COST_AFFECTED, RETURNED_INVOICE_REVENUE, WRITEOFF, SESSION_WRITEOFF, TRANSFER, TRANSFORMATION, TARIFF_HOUR, ON_THE_HOUSE, ADVANCE, INCOMING_SERVICE, OUTGOING_SERVICE, INCOMING_SERVICE_PAYMENT, INCOMING_SERVICE_PAYMENT_AUTO, OUTGOING_SERVICE_PAYMENT, INCOMING_SCHEDULED_PAYMENT, OUTGOING_SCHEDULED_PAYMENT, IMPORTED_BANK_STATEMENT, CLOSE_AT_EMPLOYEE_EXPENSE, INCENTIVE_PAYMENT, TARIFF_PERCENT, SESSION_ACCEPTANCE, EMPLOYEE_CASH_PAYMENT, EMPLOYEE_PAYMENT, INVOICE_PAYMENT, INVOICE_PAYMENT_AUTO, OUTGOING_DOCUMENT_PAYMENT, OUTGOING_SALES_DOCUMENT_PAYMENT, PRODUCTION, SALES_RETURN_PAYMENT, SALES_RETURN_WRITEOFF, DISASSEMBLE }; }
}

/// <summary>
/// The persisted name of the kind, which Parse accepts to get the same instance back.
/// </summary>
public string _Value {
	get { return this.__value; }
}

/// <summary>
/// Overrides the base member with the precomputed key, for example "TRANSACTIONTYPE_NAME_PAYIN" for
/// PAYIN.
/// </summary>
public override string NameResId {
	get { return this.__nameResId; }
}


/// <summary>
/// The short-name key from the constructor, for example "TRANSACTIONTYPE_SHORTNAME_PAYIN".
/// </summary>
public string ShortNameResId {
	get { return this.__shortNameResId; }
}

/// <summary>
/// The short code, not the name that Parse matches. PREPAY_CLOSED returns "PREPS" here but
/// "PREPAY_CLOSED" from _Value.
/// </summary>
public string Id {
	get { return this.id; }
}

/// <summary>
/// Fixed per kind at declaration. The comment on the replicated field records how it lines up with
/// AutoDoc and Manual.
/// </summary>
public bool Replicated {
	get { return this.replicated; }
}

/// <summary>
/// Fixed per kind. This flag alone does not say which fields may change; that list is in
/// EditableFields.
/// </summary>
public bool Editable {
	get { return this.editable; }
}

/// <summary>
/// Returns the set stored in the instance itself. Because each instance is shared by the whole
/// program, any element added or removed through this reference is seen by every later reader of
/// the same kind.
/// </summary>
public HashSet<string> EditableFields {
	get { return this.editableFields; }
}

/// <summary>
/// Fixed per kind. Most declared kinds with this set use an empty-looking field list and are
/// neither replicated nor editable.
/// </summary>
public bool AutoDoc {
	get { return this.autoDoc; }
}

/// <summary>
/// Fixed per kind. It is never combined with AutoDoc in the declared instances.
/// </summary>
public bool AutoNoDoc {
	get { return this.autoNoDoc; }
}

/// <summary>
/// Fixed per kind. Many of the kinds with this set carry the cashFlowCategory, conception and
/// comment field names.
/// </summary>
public bool Front {
	get { return this.front; }
}

/// <summary>
/// Fixed per kind. Every manual kind is also editable and replicated.
/// </summary>
public bool Manual {
	get { return this.manual; }
}

/// <summary>
/// The source side's part type, passed as the tenth constructor argument.
/// </summary>
public AccountingTransactionPartType FromPartType {
	get { return this.fromPartType; }
}

/// <summary>
/// The destination side's part type, passed as the last constructor argument.
/// </summary>
public AccountingTransactionPartType ToPartType {
	get { return this.toPartType; }
}

/// <summary>
/// Each declaration reads its field-name set from an inline XML string through the serializer. The
/// string "&lt;r&gt;&lt;/r&gt;" has no item elements, while the longer strings put one item element
/// per field name inside the root. OPENING_BALANCE is manual, editable and replicated, with ACCOUNT
/// on both sides.
/// </summary>
public static readonly TransactionType OPENING_BALANCE = new TransactionType("OPENING_BALANCE", "OPNBAL", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The only kind with ANY on both sides. Apart from that, its flags match OPENING_BALANCE.
/// </summary>
public static readonly TransactionType CUSTOM = new TransactionType("CUSTOM", "CUSTOM", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ANY, AccountingTransactionPartType.ANY);
/// <summary>
/// The first of a group whose arguments are identical apart from name and code. The group is
/// replicated, not editable, Front, ACCOUNT to ACCOUNT, and lists cashFlowCategory, conception and
/// comment. PREPAY_CLOSED through REVENUE_RETURN, CARD, CREDIT, PAY_COLLECTION and ON_THE_HOUSE
/// repeat this pattern.
/// </summary>
public static readonly TransactionType CASH = new TransactionType("CASH", "CASH", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PREPAY_CLOSED = new TransactionType("PREPAY_CLOSED", "PREPS", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PREPAY = new TransactionType("PREPAY", "PREPAY", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PREPAY_RETURN = new TransactionType("PREPAY_RETURN", "RPREP", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PREPAY_CLOSED_RETURN = new TransactionType("PREPAY_CLOSED_RETURN", "RPREPS", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType TIPS = new TransactionType("TIPS", "TIPS", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType AGGREGATOR_COMMISSION = new TransactionType("AGGREGATOR_COMMISSION", "AGRCOM", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType REVENUE_RETURN = new TransactionType("REVENUE_RETURN", "REVRET", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The first automatic kind: AutoDoc only, neither replicated nor editable, with the
/// "&lt;r&gt;&lt;/r&gt;" field list and ACCOUNT on both sides.
/// </summary>
public static readonly TransactionType DISCOUNT = new TransactionType("DISCOUNT", "DISC", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType CARD = new TransactionType("CARD", "CARD", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType CREDIT = new TransactionType("CREDIT", "CRED", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Differs from the CASH group in three ways: it is editable, it is both Front and Manual, and it
/// lists a fourth field name, number, ahead of the other three. PAYOUT on the next line uses the
/// same arguments.
/// </summary>
public static readonly TransactionType PAYIN = new TransactionType("PAYIN", "PAYIN", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">number</i><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PAYOUT = new TransactionType("PAYOUT", "PAYOUT", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">number</i><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PAY_COLLECTION = new TransactionType("PAY_COLLECTION", "PAYCOL", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Manual, editable and replicated, with the "&lt;r&gt;&lt;/r&gt;" field list and ACCOUNT on both
/// sides, the same flag pattern as OPENING_BALANCE.
/// </summary>
public static readonly TransactionType CASH_CORRECTION = new TransactionType("CASH_CORRECTION", "CORR", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The first kind with a STORE side, going from STORE to ACCOUNT. It is automatic and not
/// replicated.
/// </summary>
public static readonly TransactionType INVENTORY_CORRECTION = new TransactionType("INVENTORY_CORRECTION", "INVENT", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The only kind whose from side is STORE_COST_AFFECTED while AutoNoDoc rather than AutoDoc is set.
/// </summary>
public static readonly TransactionType STORE_COST_CORRECTION = new TransactionType("STORE_COST_CORRECTION", "CSTCOR", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, true, false, false, AccountingTransactionPartType.STORE_COST_AFFECTED, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType CASH_SURPLUS = new TransactionType("CASH_SURPLUS", "SURPL", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType CASH_SHORTAGE = new TransactionType("CASH_SHORTAGE", "SHORT", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Front and Manual like PAYIN, but its XML string is "&lt;r&gt;&lt;/r&gt;" instead of a list of
/// field names. BONUS on the next line uses the same arguments.
/// </summary>
public static readonly TransactionType PENALTY = new TransactionType("PENALTY", "PENALT", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, true, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType BONUS = new TransactionType("BONUS", "BONUS", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, true, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Goes from ACCOUNT to STORE_COST_AFFECTED, the reverse of RETURNED_INVOICE_COST_AFFECTED.
/// INCOMING_RETURNED_INVOICE uses the same sides.
/// </summary>
public static readonly TransactionType INVOICE = new TransactionType("INVOICE", "INVOIC", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.STORE_COST_AFFECTED);
public static readonly TransactionType INCOMING_RETURNED_INVOICE = new TransactionType("INCOMING_RETURNED_INVOICE", "IRINV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.STORE_COST_AFFECTED);
/// <summary>
/// Within the incoming-returned-invoice trio, only this kind starts from STORE; its two siblings
/// start from ACCOUNT.
/// </summary>
public static readonly TransactionType INCOMING_RETURNED_INVOICE_RETURN_GOOD = new TransactionType("INCOMING_RETURNED_INVOICE_RETURN_GOOD", "IRINVG", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType INCOMING_RETURNED_INVOICE_REVENUE = new TransactionType("INCOMING_RETURNED_INVOICE_REVENUE", "IRINVR", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// An automatic kind whose from side is COUNTERAGENT rather than ACCOUNT or STORE.
/// </summary>
public static readonly TransactionType NDS_INCOMING = new TransactionType("NDS_INCOMING", "NDSINC", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType NDS_SALES = new TransactionType("NDS_SALES", "NDSSAL", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType LOCAL_TAX_SALES = new TransactionType("LOCAL_TAX_SALES", "LTXSAL", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType SALES_REVENUE = new TransactionType("SALES_REVENUE", "SALREV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// OUTGOING_INVOICE, RETURNED_INVOICE, WRITEOFF, SESSION_WRITEOFF and SALES_RETURN_WRITEOFF all use
/// AutoDoc with STORE to ACCOUNT.
/// </summary>
public static readonly TransactionType OUTGOING_INVOICE = new TransactionType("OUTGOING_INVOICE", "OUTINV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType OUTGOING_INVOICE_REVENUE = new TransactionType("OUTGOING_INVOICE_REVENUE", "OUTREV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType RETURNED_INVOICE = new TransactionType("RETURNED_INVOICE", "RETINV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType RETURNED_INVOICE_COST_AFFECTED = new TransactionType("RETURNED_INVOICE_COST_AFFECTED", "RETICE", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE_COST_AFFECTED, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType RETURNED_INVOICE_REVENUE = new TransactionType("RETURNED_INVOICE_REVENUE", "RETREV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType WRITEOFF = new TransactionType("WRITEOFF", "WROFF", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType SESSION_WRITEOFF = new TransactionType("SESSION_WRITEOFF", "SWROFF", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// TRANSFER, TRANSFORMATION, PRODUCTION and DISASSEMBLE share AutoDoc with STORE to
/// STORE_COST_AFFECTED.
/// </summary>
public static readonly TransactionType TRANSFER = new TransactionType("TRANSFER", "TRNSF", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.STORE_COST_AFFECTED);
public static readonly TransactionType TRANSFORMATION = new TransactionType("TRANSFORMATION", "TRANS", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.STORE_COST_AFFECTED);
/// <summary>
/// Shares AutoNoDoc and COUNTERAGENT to ACCOUNT with TARIFF_PERCENT. Only TARIFF_PERCENT is
/// editable.
/// </summary>
public static readonly TransactionType TARIFF_HOUR = new TransactionType("TARIFF_HOUR", "T_HOUR", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, true, false, false, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType ON_THE_HOUSE = new TransactionType("ON_THE_HOUSE", "OTH", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r><i cls=\"java.lang.String\">cashFlowCategory</i><i cls=\"java.lang.String\">conception</i><i cls=\"java.lang.String\">comment</i></r>", false), false, false, true, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Manual and editable with a COUNTERAGENT from side, unlike OPENING_BALANCE, whose sides are both
/// ACCOUNT.
/// </summary>
public static readonly TransactionType ADVANCE = new TransactionType("ADVANCE", "ADV", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType INCOMING_SERVICE = new TransactionType("INCOMING_SERVICE", "ISRV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType OUTGOING_SERVICE = new TransactionType("OUTGOING_SERVICE", "OSRV", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Manual and editable. INCOMING_SERVICE_PAYMENT_AUTO on the next line has the same sides but is
/// automatic and neither replicated nor editable.
/// </summary>
public static readonly TransactionType INCOMING_SERVICE_PAYMENT = new TransactionType("INCOMING_SERVICE_PAYMENT", "ISVP", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType INCOMING_SERVICE_PAYMENT_AUTO = new TransactionType("INCOMING_SERVICE_PAYMENT_AUTO", "ISVPA", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType OUTGOING_SERVICE_PAYMENT = new TransactionType("OUTGOING_SERVICE_PAYMENT", "OSVP", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// One of only two kinds with ANY on the to side; OUTGOING_SCHEDULED_PAYMENT is the other.
/// </summary>
public static readonly TransactionType INCOMING_SCHEDULED_PAYMENT = new TransactionType("INCOMING_SCHEDULED_PAYMENT", "ISCP", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ANY);
public static readonly TransactionType OUTGOING_SCHEDULED_PAYMENT = new TransactionType("OUTGOING_SCHEDULED_PAYMENT", "OSCP", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ANY);
public static readonly TransactionType IMPORTED_BANK_STATEMENT = new TransactionType("IMPORTED_BANK_STATEMENT", "IBS", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// Manual, with the payment flowing from ACCOUNT to COUNTERAGENT.
/// </summary>
public static readonly TransactionType CLOSE_AT_EMPLOYEE_EXPENSE = new TransactionType("CLOSE_AT_EMPLOYEE_EXPENSE", "CAEE", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.COUNTERAGENT);
/// <summary>
/// The only kind that sets AutoNoDoc and is also replicated.
/// </summary>
public static readonly TransactionType INCENTIVE_PAYMENT = new TransactionType("INCENTIVE_PAYMENT", "INCENT", true, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, true, false, false, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The only kind that is editable but not manual, and it sets AutoNoDoc.
/// </summary>
public static readonly TransactionType TARIFF_PERCENT = new TransactionType("TARIFF_PERCENT", "T_PERC", false, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, true, false, false, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType SESSION_ACCEPTANCE = new TransactionType("SESSION_ACCEPTANCE", "S_ACC", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType EMPLOYEE_CASH_PAYMENT = new TransactionType("EMPLOYEE_CASH_PAYMENT", "EMCPAY", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The only kind with COUNTERAGENT on both sides.
/// </summary>
public static readonly TransactionType EMPLOYEE_PAYMENT = new TransactionType("EMPLOYEE_PAYMENT", "EMPAY", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.COUNTERAGENT);
public static readonly TransactionType INVOICE_PAYMENT = new TransactionType("INVOICE_PAYMENT", "IIPAY", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.COUNTERAGENT);
/// <summary>
/// Same sides as INVOICE_PAYMENT, but automatic and neither replicated nor editable. Each is a
/// separate instance with its own name and code.
/// </summary>
public static readonly TransactionType INVOICE_PAYMENT_AUTO = new TransactionType("INVOICE_PAYMENT_AUTO", "IIPAYA", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.COUNTERAGENT);
public static readonly TransactionType OUTGOING_DOCUMENT_PAYMENT = new TransactionType("OUTGOING_DOCUMENT_PAYMENT", "ODPAY", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.COUNTERAGENT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType OUTGOING_SALES_DOCUMENT_PAYMENT = new TransactionType("OUTGOING_SALES_DOCUMENT_PAYMENT", "OSDPAY", true, true, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), false, false, false, true, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType PRODUCTION = new TransactionType("PRODUCTION", "PROD", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.STORE_COST_AFFECTED);
/// <summary>
/// Automatic with ACCOUNT on both sides, while its sibling SALES_RETURN_WRITEOFF goes from STORE.
/// </summary>
public static readonly TransactionType SALES_RETURN_PAYMENT = new TransactionType("SALES_RETURN_PAYMENT", "SRPAY", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.ACCOUNT, AccountingTransactionPartType.ACCOUNT);
public static readonly TransactionType SALES_RETURN_WRITEOFF = new TransactionType("SALES_RETURN_WRITEOFF", "SRWRF", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.ACCOUNT);
/// <summary>
/// The last declared kind, and also the last entry in VALUES and the last case in Parse. A kind
/// added after it needs a matching case in Parse and a matching entry in VALUES.
/// </summary>
public static readonly TransactionType DISASSEMBLE = new TransactionType("DISASSEMBLE", "DASMBL", false, false, global::Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<HashSet<String>>("<r></r>", false), true, false, false, false, AccountingTransactionPartType.STORE, AccountingTransactionPartType.STORE_COST_AFFECTED);

}

}
