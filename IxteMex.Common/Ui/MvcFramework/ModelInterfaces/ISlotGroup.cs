/*
 * Defines a numbered group of waiter slots that belongs to one waiter and sits in a waiter tree.
 * It reports its index and whether it is first or last.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface ISlotGroup : IWaiterItem, ITreeItem<IWaiterItem>, IDisposable
	{
		int Number { get; }

		IReadOnlyCollection<IWaiterSlot> Slots { get; }

		IWaiterModel Waiter { get; }

		bool IsFirst { get; }

		bool IsLast { get; }

		int ItemIndex { get; }
	}
}
