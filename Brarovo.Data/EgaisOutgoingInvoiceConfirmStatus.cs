/*
 * Defines the seven confirmation states of an outgoing invoice as fixed singleton instances. The
 * private constructor means no other instances can exist, so states can be compared by reference.
 * Each instance keeps its string code and builds a localization resource key from that code. Parse
 * turns a stored code back into the same singleton, and VALUES lists all seven in declaration
 * order. A new state has to be added to the fields, to Parse and to VALUES together, because an
 * unknown code makes Parse throw.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Статус подтверждения накладной на отпуск
	/// </summary>
	[DataClass("EgaisOutgoingInvoiceConfirmStatus")]
	[EnumClass]
	public class EgaisOutgoingInvoiceConfirmStatus : Brarovo.Common.Localization.LocalizableName<EgaisOutgoingInvoiceConfirmStatus> {

		// constructor
		private EgaisOutgoingInvoiceConfirmStatus (string __value) {
			this.__value = __value;
			// The resource key is the fixed prefix plus the code. For example, "CONFIRMED" gives
			// "EGAISOUTGOINGINVOICECONFIRMSTATUS_NAME_CONFIRMED", so renaming a code also changes
			// which localized name is found.
			this.__nameResId = "EGAISOUTGOINGINVOICECONFIRMSTATUS_NAME_" + __value;
		}

		/// <summary>
		///Нет квитанции о получении
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus NOT_CONFIRMED = new EgaisOutgoingInvoiceConfirmStatus("NOT_CONFIRMED");

		/// <summary>
		///Не подтверждено, изменено получателем
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus CHANGED_BY_RECIPIENT = new EgaisOutgoingInvoiceConfirmStatus("CHANGED_BY_RECIPIENT");

		/// <summary>
		///Не подтверждено, подтвержден акт расхождения п.5.2.3. Распоряжения №1
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus CONFIRMED_CHANGES_ACT = new EgaisOutgoingInvoiceConfirmStatus("CONFIRMED_CHANGES_ACT");

		/// <summary>
		///Не подтверждено, акт расхождения не подтвержден п.5.2.3. Распоряжения №1
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus DISCARDED_CHANGES_ACT = new EgaisOutgoingInvoiceConfirmStatus("DISCARDED_CHANGES_ACT");

		/// <summary>
		///Подтверждено
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus CONFIRMED = new EgaisOutgoingInvoiceConfirmStatus("CONFIRMED");

		/// <summary>
		///Отказано без уведомления
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus DISCARDED = new EgaisOutgoingInvoiceConfirmStatus("DISCARDED");

		/// <summary>
		///Аннулировано
		/// </summary>
		public static readonly EgaisOutgoingInvoiceConfirmStatus REPEALED = new EgaisOutgoingInvoiceConfirmStatus("REPEALED");

		/// <summary>
		/// Returns the existing static instance rather than a new object, so the result is
		/// reference-equal to the matching field. For every declared state, Parse(state._Value)
		/// returns that same state.
		/// </summary>
		public static EgaisOutgoingInvoiceConfirmStatus Parse(string value) {
			// Matching is exact and case-sensitive: "confirmed" does not match "CONFIRMED" and
			// falls through to default. A null value matches no case either.
			switch (value) {
				case "NOT_CONFIRMED":
					return NOT_CONFIRMED;
				case "CHANGED_BY_RECIPIENT":
					return CHANGED_BY_RECIPIENT;
				case "CONFIRMED_CHANGES_ACT":
					return CONFIRMED_CHANGES_ACT;
				case "DISCARDED_CHANGES_ACT":
					return DISCARDED_CHANGES_ACT;
				case "CONFIRMED":
					return CONFIRMED;
				case "DISCARDED":
					return DISCARDED;
				case "REPEALED":
					return REPEALED;
				default:
					// With a null input, the concatenation yields just "Undefined enum constant:",
					// because appending null adds no text.
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a fresh array on every read, so a caller can reorder or overwrite its copy
		/// without affecting other callers or the static fields.
		/// </summary>
		public static EgaisOutgoingInvoiceConfirmStatus[] VALUES {
			get {
				return new EgaisOutgoingInvoiceConfirmStatus[] {
					NOT_CONFIRMED
					, CHANGED_BY_RECIPIENT
					, CONFIRMED_CHANGES_ACT
					, DISCARDED_CHANGES_ACT
					, CONFIRMED
					, DISCARDED
					, REPEALED
				};
			}
		}
		/// <summary>
		/// This code is the persisted form of the state and the only input Parse accepts, so
		/// changing a literal here breaks the reading of data already stored.
		/// </summary>
		private readonly string __value;
		public string _Value  { get { return this.__value; } }

		private readonly string __nameResId;
		public override string NameResId { get { return this.__nameResId; } }

	}
}
