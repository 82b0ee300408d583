/*
 * An applied campaign with an id, a name and a mutable HashSet of order item Guids, which holds
 * each Guid only once.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Orders
{
	public interface IAppliedBraratroCard5Campaign
	{
		Guid Id { get; }
		string Name { get; }
		HashSet<Guid> OrderItems { get; }
	}
}
