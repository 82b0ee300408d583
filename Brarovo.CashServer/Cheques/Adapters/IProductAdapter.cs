/*
 * Adds an id, course number, printed and cooking-started flags, guest, modifiers and comment to
 * the shared item members.
 */
using System.Collections.Generic;
using System;

namespace Brarovo.CashServer.Cheques.Adapters {
	internal interface IProductAdapter : IOrderItemAdapterBase {
		Guid Id { get; }
		int Course { get; }
		bool IsPrinted { get;  }
		bool IsCookingStarted { get; }
		IGuestAdapter Guest { get; }
		IEnumerable<IModifierAdapter> Modifiers { get; }
		string Comment { get; }
	}
}
