/*
 * Enum-like class with four fixed instances describing OLAP report kinds: each carries a report
 * config id, the names of its date and deletion fields, the permission it needs and lists of
 * indexed date and non-date fields. Parse maps a constant name back to its instance and throws for
 * any other text, and VALUES returns the four instances. The private constructor keeps the set
 * closed, and the name resource id is built from the constant value.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.Data {
[DataClass("OlapReports")]
[EnumClass]
public class OlapReports: LocalizableName<OlapReports> {
	private readonly string reportId;
	private readonly string dateOlapField;
	private readonly string orderDeletedOlapField;
	private readonly string deletedWithWriteoffOlapField;
	private readonly Permission permission;
	private readonly List<string> indexedDateOlapFields;
	private readonly List<string> indexedNonDateOlapFields;
	private readonly string __value;
	private readonly string __nameResId;
	private OlapReports(string __value, string reportId, string dateOlapField, string orderDeletedOlapField, string deletedWithWriteoffOlapField, Permission permission, List<string> indexedDateOlapFields, List<string> indexedNonDateOlapFields) {
		this.__value = __value;
		// Builds the localization key from the value; for example SALES gives
		// OLAPREPORTS_NAME_SALES, which NameResId returns.
		this.__nameResId = "OLAPREPORTS_NAME_" + __value;
		this.reportId = reportId;
		this.dateOlapField = dateOlapField;
		this.orderDeletedOlapField = orderDeletedOlapField;
		this.deletedWithWriteoffOlapField = deletedWithWriteoffOlapField;
		this.permission = permission;
		this.indexedDateOlapFields = indexedDateOlapFields;
		this.indexedNonDateOlapFields = indexedNonDateOlapFields;
	}
	public static OlapReports Parse(string value) {
		// Matching is exact and case-sensitive: "sales" or a null string reaches the default
		// branch and throws ArgumentException.
		switch (value) {
			case "STOCK": return STOCK;
			case "SALES": return SALES;
			case "TRANSACTIONS": return TRANSACTIONS;
			case "DELIVERIES": return DELIVERIES;
			default: throw new ArgumentException("Undefined enum constant:" + value);
		}
	}
	/// <summary>
	/// The index lists come from inline XML read by Serializer when the type is first initialized;
	/// a root element with no items is used where a report has no indexed fields of that kind.
	/// </summary>
	public static readonly OlapReports STOCK = new OlapReports(
		"STOCK",
		"stockOlapConfig",
		"EventDate",
		null,
		null,
		Permission.CAN_ACCESS_SALES_REPORTS,
		Serializer.Deserialize<List<string>>(@"<r><i cls=""java.lang.String"">EventDate</i></r>", false),
		Serializer.Deserialize<List<string>>(@"<r></r>", false)
	);
	public static readonly OlapReports SALES = new OlapReports(
		"SALES",
		"salesOlapConfig",
		"SessionID.OperDay",
		"OrderDeleted",
		"DeletedWithWriteoff",
		Permission.CAN_ACCESS_SALES_REPORTS,
		Serializer.Deserialize<List<string>>(@"<r><i cls=""java.lang.String"">OpenDate.Typed</i><i cls=""java.lang.String"">OpenDate</i><i cls=""java.lang.String"">OpenDate.OperDay</i><i cls=""java.lang.String"">SessionID.OperDay</i></r>", false),
		Serializer.Deserialize<List<string>>(@"<r><i cls=""java.lang.String"">SessionID</i></r>", false)
	);
	/// <summary>
	/// Unlike the other kinds, this one requires its own permission; like STOCK, it passes null for
	/// both deletion fields, so OrderDeletedOlapField and DeletedWithWriteoffOlapField return null.
	/// </summary>
	public static readonly OlapReports TRANSACTIONS = new OlapReports(
		"TRANSACTIONS",
		"transactionsOlapConfig",
		"DateTime.OperDayFilter",
		null,
		null,
		Permission.CAN_VIEW_OLAP_TRANSACTIONS_REPORT,
		Serializer.Deserialize<List<string>>(@"<r><i cls=""java.lang.String"">DateTime.DateTyped</i><i cls=""java.lang.String"">DateTime.Typed</i><i cls=""java.lang.String"">DateTime</i><i cls=""java.lang.String"">DateTime.Date</i><i cls=""java.lang.String"">DateTime.OperDayFilter</i></r>", false),
		Serializer.Deserialize<List<string>>(@"<r><i cls=""java.lang.String"">OrderId</i></r>", false)
	);
	/// <summary>
	/// DELIVERIES repeats SALES's config id, date field, deletion fields, permission and date index
	/// list, and differs only in its value and its empty non-date index list.
	/// </summary>
	public static readonly OlapReports DELIVERIES = new OlapReports(
		"DELIVERIES",
		"salesOlapConfig",
		"SessionID.OperDay",
		"OrderDeleted",
		"DeletedWithWriteoff",
		Permission.CAN_ACCESS_SALES_REPORTS,
		Serializer.Deserialize<List<string>>(@"<r><i cls=""java.lang.String"">OpenDate.Typed</i><i cls=""java.lang.String"">OpenDate</i><i cls=""java.lang.String"">OpenDate.OperDay</i><i cls=""java.lang.String"">SessionID.OperDay</i></r>", false),
		Serializer.Deserialize<List<string>>(@"<r></r>", false)
	);
	public string ReportId { get { return reportId; } }
	/// <summary>
	/// Builds a new array on each call, so changing the returned array does not affect later calls;
	/// the order matches the cases in Parse.
	/// </summary>
	public static OlapReports[] VALUES { get { return new OlapReports[] { STOCK, SALES, TRANSACTIONS, DELIVERIES }; } }
	public string _Value { get { return __value; } }
	public override string NameResId { get { return __nameResId; } }
	public string DateOlapField { get { return dateOlapField; } }
	public string OrderDeletedOlapField { get { return orderDeletedOlapField; } }
	public string DeletedWithWriteoffOlapField { get { return deletedWithWriteoffOlapField; } }
	public Permission Permission { get { return permission; } }
	public List<string> IndexedDateOlapFields { get { return indexedDateOlapFields; } }
	public List<string> IndexedNonDateOlapFields { get { return indexedNonDateOlapFields; } }
}
}
