/*
 * Defines a button-list model in two layers. The generic layer holds typed items and adds new
 * ones. The non-generic layer exposes the items untyped and adds a title, help message, column
 * count and close-button settings.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons
{
	public interface IBaseButtonsModel<TObj, TSelf> : IBaseButtonsModel
		where TSelf : IBaseButtonsModel<TObj, TSelf>
	{
		ObservableCollectionEx<IButtonItemModel<TObj>> Items { get; }
		/// <summary>
		/// Returns TSelf so that calls can be chained, as in model.AddItem(a).AddItem(b).
		/// </summary>
		TSelf AddItem(TObj obj, Action act = null, bool enabled = true, string name = null, bool isChecked = false);
	}

	public interface IBaseButtonsModel : IDisposable
	{
		IScrollProxyList ItemsProxy { get; }

		IReadOnlyList<IButtonItemModel> ItemsUntyped { get; }

		object HelpMessage { get; set; }

		int ColumnsCount { get; set; }

		string Title { get; set; }

		string CloseButtonText { get; set; }

		DialogResult CloseButtonResult { get; }
	}
}
