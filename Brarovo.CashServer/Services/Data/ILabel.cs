/*
 * Places a product, identified by Guid, at a column and row index.
 */
using System;

namespace Brarovo.CashServer.Services.Data {
	public interface ILabel {
		int ColumnIndex { get; }
		int RowIndex { get; }
		Guid ProductId { get; }
	}
}
