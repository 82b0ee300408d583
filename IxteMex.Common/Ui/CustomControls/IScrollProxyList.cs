/*
 * List with a settable item offset, a visible-count setter, a source item count and an update
 * event.
 */
using System;
using System.Collections;

namespace IxteMex.Common.Ui.CustomControls
{
	public interface IScrollProxyList : IList
	{
		event EventHandler ProxyListUpdated;
		void SetVisibleItemsCount(int count);
		int ItemOffset { get; set; }
		int SourceItemsCount { get; }
	}
}
