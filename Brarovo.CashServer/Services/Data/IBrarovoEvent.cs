/*
 * An entity identified by a Guid and stamped with its date.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IBrarovoEvent : IEntity, IWithId<Guid>
	{
		DateTime Date { get; }
	}
}
