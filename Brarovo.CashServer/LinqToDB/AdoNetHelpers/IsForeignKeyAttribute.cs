/*
 * Marker attribute for properties; it carries no data or behaviour.
 */
using System;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	#pragma warning disable 1591

	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class IsForeignKeyAttribute : Attribute
	{
	}
}
