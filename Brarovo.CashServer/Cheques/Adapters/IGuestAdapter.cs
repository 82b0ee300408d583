/*
 * Exposes only a guest's Guid identifier to cheque-building code.
 */
using System;

namespace Brarovo.CashServer.Cheques.Adapters {
	internal interface IGuestAdapter {
		Guid Id { get; }
	}
}
