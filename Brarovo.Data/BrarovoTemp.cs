/*
 * Pairs a request identifier with a value identifier in a mutable record, described in its summary
 * as a temporary table that exists only within the current transaction.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Временная таблица, которая существует только в текущей транзакции
	/// </summary>
	[DataClass("BrarovoTemp")]
	public class BrarovoTemp {
		private Guid requestId;
		private Guid valueId;

		protected BrarovoTemp() {}

		public BrarovoTemp(Guid requestId, Guid valueId) {
			this.requestId = requestId;
			this.valueId = valueId;
		}

		public Guid RequestId {
			get { return requestId; }
			set { requestId = value; }
		}

		public Guid ValueId {
			get { return valueId; }
			set { valueId = value; }
		}
	}
}
