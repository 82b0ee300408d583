/*
 * Defines seventeen outgoing-invoice states as singleton instances, each carrying five fixed
 * flags: editable, accountable, cancelled, answerable and repealed. The flags are set once in the
 * private constructor and exposed read-only, partly through EgaisEditableStatus, so callers can
 * ask a state about its behaviour instead of comparing it against lists of states. Across all
 * seventeen instances, exactly one of editable, accountable and cancelled is true. Answerable and
 * repealed only ever appear together with accountable. Parse turns a stored code back into its
 * singleton, and VALUES returns every state in declaration order.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Статус накладной на отпуск
	/// </summary>
	[DataClass("EgaisOutgoingInvoiceStatus")]
	[EnumClass]
	public class EgaisOutgoingInvoiceStatus : Brarovo.Common.Localization.LocalizableName<EgaisOutgoingInvoiceStatus>, EgaisEditableStatus {

		// constructor
		private EgaisOutgoingInvoiceStatus (string __value, bool editable, bool accountable, bool cancelled, bool answerable, bool repealed) {
			this.__value = __value;
			// The resource key is the prefix plus the code. For example, "SENT" gives
			// "EGAISOUTGOINGINVOICESTATUS_NAME_SENT".
			this.__nameResId = "EGAISOUTGOINGINVOICESTATUS_NAME_" + __value;
			// The flags follow the parameter order editable, accountable, cancelled, answerable,
			// repealed. Passing (true, false, false, false, false) therefore makes a state
			// editable only, as with NO_ACK.
			this.editable = editable;
			this.accountable = accountable;
			this.cancelled = cancelled;
			this.answerable = answerable;
			this.repealed = repealed;
		}

		/// <summary>
		///Нет квитанции о получении
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus NO_ACK = new EgaisOutgoingInvoiceStatus("NO_ACK", true, false, false, false, false);

		/// <summary>
		///Запланирован к отправке
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus TO_SEND = new EgaisOutgoingInvoiceStatus("TO_SEND", false, true, false, false, false);

		/// <summary>
		///Отправлена
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus SENT = new EgaisOutgoingInvoiceStatus("SENT", false, true, false, false, false);

		/// <summary>
		///Ошибка отправки
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus ERROR_TO_SEND = new EgaisOutgoingInvoiceStatus("ERROR_TO_SEND", true, false, false, false, false);

		/// <summary>
		///Подтверждена ЕГАИС
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus CONFIRMED_BY_EGAIS = new EgaisOutgoingInvoiceStatus("CONFIRMED_BY_EGAIS", false, true, false, false, false);

		/// <summary>
		///Забракована ЕГАИС
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus REJECTED_BY_EGAIS = new EgaisOutgoingInvoiceStatus("REJECTED_BY_EGAIS", true, false, false, false, false);

		/// <summary>
		///Подтверждена получателем
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus CONFIRMED_BY_RECIPIENT = new EgaisOutgoingInvoiceStatus("CONFIRMED_BY_RECIPIENT", false, true, false, false, false);

		/// <summary>
		///Отказано без уведомления
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus REJECTED_BY_RECIPIENT = new EgaisOutgoingInvoiceStatus("REJECTED_BY_RECIPIENT", false, false, true, false, false);

		/// <summary>
		///Подтверждена получателем с расхождениями по п. 5.2.3. Распоряжения №1
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus CONFIRMED_WITH_CHANGES_BY_RECIPIENT = new EgaisOutgoingInvoiceStatus("CONFIRMED_WITH_CHANGES_BY_RECIPIENT", false, true, false, true, false);

		/// <summary>
		///Ответ планируется к отправке
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus ANSWER_TO_SEND = new EgaisOutgoingInvoiceStatus("ANSWER_TO_SEND", false, true, false, false, false);

		/// <summary>
		///Ответ отправлен
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus ANSWER_SENT = new EgaisOutgoingInvoiceStatus("ANSWER_SENT", false, true, false, false, false);

		/// <summary>
		///Ошибка отправки ответа
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus ERROR_TO_SEND_ANSWER = new EgaisOutgoingInvoiceStatus("ERROR_TO_SEND_ANSWER", false, true, false, true, false);

		/// <summary>
		///Ответ ЕГАИС подтвержден
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus ANSWER_CONFIRMED_BY_EGAIS = new EgaisOutgoingInvoiceStatus("ANSWER_CONFIRMED_BY_EGAIS", false, true, false, false, false);

		/// <summary>
		///Ответ ЕГАИС отказан
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus ANSWER_REJECTED_BY_EGAIS = new EgaisOutgoingInvoiceStatus("ANSWER_REJECTED_BY_EGAIS", false, true, false, true, false);

		/// <summary>
		///Подтверждена
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus CONFIRMED = new EgaisOutgoingInvoiceStatus("CONFIRMED", false, true, false, false, false);

		/// <summary>
		///Отказано
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus REJECTED = new EgaisOutgoingInvoiceStatus("REJECTED", false, false, true, false, false);

		/// <summary>
		///Аннулировано последующей накладной
		/// </summary>
		public static readonly EgaisOutgoingInvoiceStatus REPEALED_LATER = new EgaisOutgoingInvoiceStatus("REPEALED_LATER", false, true, false, false, true);

		/// <summary>
		/// Maps an exact, case-sensitive code to the existing static instance, so the result is
		/// reference-equal to the field. Any code not listed, including null, throws
		/// ArgumentException. Each of the seventeen cases returns the field built with that same
		/// code, so Parse(state._Value) gives back the same state.
		/// </summary>
		public static EgaisOutgoingInvoiceStatus Parse(string value) {
			switch (value) {
				case "NO_ACK":
					return NO_ACK;
				case "TO_SEND":
					return TO_SEND;
				case "SENT":
					return SENT;
				case "ERROR_TO_SEND":
					return ERROR_TO_SEND;
				case "CONFIRMED_BY_EGAIS":
					return CONFIRMED_BY_EGAIS;
				case "REJECTED_BY_EGAIS":
					return REJECTED_BY_EGAIS;
				case "CONFIRMED_BY_RECIPIENT":
					return CONFIRMED_BY_RECIPIENT;
				case "REJECTED_BY_RECIPIENT":
					return REJECTED_BY_RECIPIENT;
				case "CONFIRMED_WITH_CHANGES_BY_RECIPIENT":
					return CONFIRMED_WITH_CHANGES_BY_RECIPIENT;
				case "ANSWER_TO_SEND":
					return ANSWER_TO_SEND;
				case "ANSWER_SENT":
					return ANSWER_SENT;
				case "ERROR_TO_SEND_ANSWER":
					return ERROR_TO_SEND_ANSWER;
				case "ANSWER_CONFIRMED_BY_EGAIS":
					return ANSWER_CONFIRMED_BY_EGAIS;
				case "ANSWER_REJECTED_BY_EGAIS":
					return ANSWER_REJECTED_BY_EGAIS;
				case "CONFIRMED":
					return CONFIRMED;
				case "REJECTED":
					return REJECTED;
				case "REPEALED_LATER":
					return REPEALED_LATER;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Allocates a new array on each read, so callers may change their copy freely. Its order
		/// matches the declaration order, which is also the order of the cases in Parse.
		/// </summary>
		public static EgaisOutgoingInvoiceStatus[] VALUES {
			get {
				return new EgaisOutgoingInvoiceStatus[] {
					NO_ACK
					, TO_SEND
					, SENT
					, ERROR_TO_SEND
					, CONFIRMED_BY_EGAIS
					, REJECTED_BY_EGAIS
					, CONFIRMED_BY_RECIPIENT
					, REJECTED_BY_RECIPIENT
					, CONFIRMED_WITH_CHANGES_BY_RECIPIENT
					, ANSWER_TO_SEND
					, ANSWER_SENT
					, ERROR_TO_SEND_ANSWER
					, ANSWER_CONFIRMED_BY_EGAIS
					, ANSWER_REJECTED_BY_EGAIS
					, CONFIRMED
					, REJECTED
					, REPEALED_LATER
				};
			}
		}

		/// <summary>
		/// True only for NO_ACK, ERROR_TO_SEND and REJECTED_BY_EGAIS. In all three, accountable is
		/// false.
		/// </summary>
		private readonly bool editable;
		public bool Editable { get { return this.editable; } }
		/// <summary>
		/// True for every state that is neither editable nor cancelled: twelve of the seventeen,
		/// REPEALED_LATER among them.
		/// </summary>
		private readonly bool accountable;
		public bool Accountable { get { return this.accountable; } }
		/// <summary>
		/// True only for REJECTED_BY_RECIPIENT and REJECTED. Both also have editable and
		/// accountable false.
		/// </summary>
		private readonly bool cancelled;
		public bool Cancelled { get { return this.cancelled; } }
		/// <summary>
		/// True only for CONFIRMED_WITH_CHANGES_BY_RECIPIENT, ERROR_TO_SEND_ANSWER and
		/// ANSWER_REJECTED_BY_EGAIS, each of which is also accountable.
		/// </summary>
		private readonly bool answerable;
		public bool Answerable { get { return this.answerable; } }
		/// <summary>
		/// True only for REPEALED_LATER, which stays accountable while marked as repealed.
		/// </summary>
		private readonly bool repealed;
		public bool Repealed { get { return this.repealed; } }
		/// <summary>
		/// This code is the stored form of the state and must equal one of the case labels in
		/// Parse.
		/// </summary>
		private readonly string __value;
		public string _Value  { get { return this.__value; } }

		private readonly string __nameResId;
		public override string NameResId { get { return this.__nameResId; } }

	}
}
