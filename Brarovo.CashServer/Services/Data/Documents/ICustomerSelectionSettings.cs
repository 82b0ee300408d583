/*
 * Pairs a CustomerSelectionMode with a sequence of users exposed as IEnumerable.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Documents
{
	public interface ICustomerSelectionSettings
	{
		CustomerSelectionMode SelectionMode { get; }

		IEnumerable<IUser> Customers { get; }
	}
}
