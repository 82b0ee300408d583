using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для отмены операции.
	/// </summary>
	[DataClass( "PulsarAbortOperationTask" )]
	public class PulsarAbortOperationTask : PulsarTask {
		/// <summary>
		/// Данные для отмены/возврата платежа.
		/// </summary>
		private PulsarOperationData operationData;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty task.
		/// </summary>
		protected PulsarAbortOperationTask() {
		}

		/// <summary>
		/// Unlike the card tasks, no terminal settings are passed; the base takes only success, id
		/// and deviceId.
		/// </summary>
		public PulsarAbortOperationTask( bool success, Guid? id, Guid? deviceId, PulsarOperationData operationData )
			: base( success, id, deviceId ) {
			this.operationData = operationData;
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
