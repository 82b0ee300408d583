/*
 * Child row showing one rate schedule snapshot under a time-pay item. Every value comes straight
 * from the stored entry, so a row changes only when its parent builds new rows.
 */
using System;
using System.Diagnostics;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest {
	[DebuggerDisplay("{Id}: {Name}")]
	internal sealed class RateScheduleItem : DishListItemBase, IRateScheduleItem {
		private readonly RateScheduleEntry entry;

		public bool IsRunning => entry.IsRunning;

		public TimeSpan TimeToShow => entry.TimeToShow;

		public override decimal Price => entry.Price;

		public override bool HasDiscounts => entry.HasDiscounts;

		public RateScheduleItem(RateScheduleEntry entry, IDishListItem parent)
			: base(entry.Name, parent) {
			this.entry = entry;
		}
	}
}
