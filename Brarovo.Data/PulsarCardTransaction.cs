/*
 * Card transaction record that adds Pulsar operation data, kept for cancelling or refunding the
 * payment, to the fields the CardTransaction base stores. The full constructor forwards the ten
 * shared values to the base in the same order and keeps only the operation data itself. The short
 * constructor sets just id and date, so OperationData stays null until the property is assigned.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Транзакция платежной системы Pulsar
	/// </summary>
	[DataClass( "PulsarCardTransaction" )]
	public class PulsarCardTransaction : CardTransaction {
		/// <summary>
		/// Данные для отмены/возврата платежа.
		/// </summary>
		private PulsarOperationData operationData;

		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public PulsarCardTransaction() {
		}

		public PulsarCardTransaction( Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, Decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, PulsarOperationData operationData )
			: base( id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId ) {
			this.operationData = operationData;
		}

		public PulsarCardTransaction( Guid id, DateTime date )
			: base( id, date ) {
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
