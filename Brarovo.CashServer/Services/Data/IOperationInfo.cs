/*
 * Records who performed an operation and when; the date is nullable. IFrontBalance.OperationInfo
 * uses it.
 */
using System;

namespace Brarovo.CashServer.Services.Data {
	public interface IOperationInfo {
		DateTime? Date { get; }
		IUser User { get; }
	}
}
