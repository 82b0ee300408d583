/*
 * Defines the stop list editor: an observable list of items with a selected one, a dynamic region,
 * and whether settings can be opened.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IStopListEditModel : IDisposable
	{
		ObservableCollectionEx<IStopListItemModel> StopListItems { get; }
		IDynamicRegionModel DynamicRegion { get; }

		IStopListItemModel SelectedItem { get; set; }

		bool IsStopListSettingsEnabled { get; }
	}
}
