/*
 * Defines a waiter team identified by a Guid that exposes its name.
 */
using System;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWaiterTeamModel : IEntity, IWithId<Guid>, IDisposable
	{
		string Name { get; }
	}
}
