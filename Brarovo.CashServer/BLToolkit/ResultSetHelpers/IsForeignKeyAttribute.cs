/*
 * Marker attribute for properties only, carrying no values.
 */
using System;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class IsForeignKeyAttribute : Attribute
	{
		public IsForeignKeyAttribute() {}
	}
}
