/*
 * Front database entity holding a decimal amount for a product and size, with operation info and
 * deletion state.
 */
using System;

namespace Brarovo.CashServer.Services.Data {
	public interface IFrontBalance : IFrontEntity {
		IProduct Product { get; }

		IProductSize ProductSize { get; }

		decimal Amount { get; }

		IOperationInfo OperationInfo { get; }

		bool Deleted { get; }

		DateTime DeletionDateTime { get; }

		void MarkAsDeleted();
	}
}
