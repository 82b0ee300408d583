/*
 * Marker attribute, allowed only on properties, that carries no data.
 */
using System;

namespace Brarovo.CashServer.LinqToDB.SQLite
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class UnindexedAttribute : Attribute
	{
	}
}
