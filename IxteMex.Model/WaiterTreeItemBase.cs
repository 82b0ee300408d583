/*
 * Base tree node for waiter items that holds a fixed child list, always reports having children,
 * and is kept out of linear lists.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Model
{
	internal abstract class WaiterTreeItemBase : ITreeItem<IWaiterItem>
	{
		protected WaiterTreeItemBase(IReadOnlyList<IWaiterItem> children)
		{
			// Rejecting null here means Children is never null for any subclass.
			if (children == null)
			{
				throw new ArgumentNullException(nameof(children));
			}

			Children = children;
		}

		public IReadOnlyList<IWaiterItem> Children { get; }

		public bool HasChildren => true;

		public bool IncludeInLinearList => false;
	}
}
