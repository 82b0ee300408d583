/*
 * A dish item, not only a list entry, with a running flag and a time span to show.
 */
using System;

using Brarovo.Framework.Attributes;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
	[RequiresProxy(EntityProxyFactoryName = "MoveDishesToAnotherGuestViewService.TimePayItemProxyFactory")]
	public interface ITimePayItem : IDishItem
	{
		bool IsRunning { get; }
		TimeSpan TimeToShow { get; }
	}
}
