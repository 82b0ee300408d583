/*
 * Generic base for incoming price lists: a keyed, dated record that holds an owned list of rows,
 * and the rows must be AbstractIncomingPriceListItem subclasses. Its constructors pass the id and
 * an optional date range to the time-table base.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AbstractIncomingPriceList")]
	public abstract partial class AbstractIncomingPriceList<TKey, TItem> : AbstractKeyedTimeTableItem where TItem : AbstractIncomingPriceListItem {
		/// <summary>
		/// The list is readonly and starts empty, so the reference never changes; rows are added to
		/// or removed from this one instance.
		/// </summary>
		[ForceTypeAttributeInXml()]
		[NotNullField()]
		[HasDefaultValue()]
		private readonly List<TItem> items = new List<TItem>();

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AbstractIncomingPriceList() {}
		
		protected AbstractIncomingPriceList(Guid id, DateTime? dateFrom, DateTime? dateTo) : base(id, dateFrom, dateTo) {}
		
		protected AbstractIncomingPriceList(Guid id) : base(id) {}
	}
}
