/*
 * Value-compared key of a module id and a string; a null key throws ArgumentNullException when the
 * key is built.
 */
using System;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	internal readonly record struct CustomDataKey(Int32 ModuleId, String Key)
	{
		public Int32 ModuleId { get; init; } = ModuleId;
		public String Key { get; } = Key ?? throw new ArgumentNullException(nameof(Key));
	}
}
