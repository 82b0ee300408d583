/*
 * A dish-list entry that adds a running flag and a time span to show.
 */
using System;

using Brarovo.Framework.Attributes;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	[RequiresProxy(EntityProxyFactoryName = "MoveDishesToAnotherGuestViewService.RateScheduleItemProxyFactory")]
	public interface IRateScheduleItem : IDishListItem
	{
		bool IsRunning { get; }
		TimeSpan TimeToShow { get; }
	}
}
