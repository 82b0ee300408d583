using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Информация по чеку, оплаченному с помощью PULSAR
	/// </summary>
	[DataClass( "PulsarCheque" )]
	public class PulsarCheque : Cheque {
		/// <summary>
		/// Имя устройства
		/// </summary>
		private String terminalName;

		/// <summary>
		/// Заголовок чека банка
		/// </summary>
		private String bankBillHeader;

		/// <summary>
		/// Имя пользователя, запросившего исполнение операции
		/// </summary>
		private String userName;

		/// <summary>
		/// Данные для отмены/возврата платежа.
		/// </summary>
		private PulsarOperationData operationData;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty cheque.
		/// </summary>
		protected PulsarCheque() {
		}

		/// <summary>
		/// The four values are stored as passed, and the base cheque is built with its default
		/// constructor.
		/// </summary>
		public PulsarCheque( String terminalName, String bankBillHeader, String userName, PulsarOperationData operationData ) {
			this.terminalName = terminalName;
			this.bankBillHeader = bankBillHeader;
			this.userName = userName;
			this.operationData = operationData;
		}

		/// <summary>
		/// Имя устройства
		/// </summary>
		public String TerminalName {
			get { return terminalName; }
			set { terminalName = value; }
		}

		/// <summary>
		/// Заголовок чека банка
		/// </summary>
		public String BankBillHeader {
			get { return bankBillHeader; }
			set { bankBillHeader = value; }
		}

		/// <summary>
		/// Имя пользователя, запросившего исполнение операции
		/// </summary>
		public String UserName {
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>
		/// Данные для отмены/возврата платежа.
		/// </summary>
		public PulsarOperationData OperationData {
			get { return operationData; }
			set { operationData = value; }
		}
	}
}
