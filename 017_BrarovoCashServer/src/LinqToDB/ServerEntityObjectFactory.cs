/*
 * A linq2db object factory limited to ServerEntity types, whose CreateInstance throws
 * NotImplementedException instead of returning an object.
 */
using System;
using LinqToDB.Reflection;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB
{
	public sealed class ServerEntityObjectFactory<T> : IObjectFactory
		where T : ServerEntity
	{
		public object CreateInstance(TypeAccessor typeAccessor)
		{
			throw new NotImplementedException($"{nameof(ServerEntityObjectFactory<T>)} is not implemented!");
		}
	}
}
