/*
 * Pairs a StoreSelectionMode with a read-only collection of stores, in the same shape as the
 * customer selection settings.
 */
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Documents
{
	public interface IStoreSelectionSettings
	{
		StoreSelectionMode SelectionMode { get; }
		IReadOnlyCollection<IStore> Stores { get; }
	}
}
