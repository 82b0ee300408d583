/*
 * Closes a keyboard-searchable chooser popup with a ChooserSearchResult. The result is Found with
 * the matched object when a search item is selected, or when Return is pressed on a selection. It
 * is NotChosen when the not-chosen event is raised. Return first waits briefly for a running
 * search to finish and does nothing if the search is still running or nothing is selected. Other
 * keys are left unhandled.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер поп-апа выбора с поиском с клавиатуры.
	/// </summary>
	internal sealed class ChooserScreenWithSearchController<TObj> : PopupController, IKeyboardController where TObj : class
	{
		private readonly IStringSearchModel<TObj, StringSearchModel<TObj>> model;

		private readonly TimeSpan retryInterval = TimeSpan.FromMilliseconds(100);

		public ChooserScreenWithSearchController(IPopup control,
			IStringSearchModel<TObj, StringSearchModel<TObj>> model)
			: base(control)
		{
			this.model = model;

			Events.StringSearchItemSelected += OnStringSearchItemSelected;
			Events.SetItemNotChosen += OnSetItemNotChosen;
		}

		private void OnStringSearchItemSelected(object sender, ModelEventArgs<object> e)
		{
			var stringSearchModel = (StringSearchModel<TObj>)e.Model;
			var item = stringSearchModel.Matches.Object;
			ClosePopup(ChooserSearchResult<TObj>.Found(item));
		}

		private void OnSetItemNotChosen(object sender, RoutedEventArgs e)
		{
			ClosePopup(ChooserSearchResult<TObj>.NotChosen);
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					var timeout = TimeSpan.FromMilliseconds(TimeoutInterval);
					// This blocks the calling thread, polling every 100 ms for at most 1000 ms.
					// The timeout falls 1000, 900, …, 0, so there are at most ten sleeps.
					while (model.IsSearchProcessing && timeout > TimeSpan.Zero)
					{
						Thread.Sleep(retryInterval);
						timeout = timeout.Subtract(retryInterval);
					}

					// If the search is still running after the wait, or no match is selected, the
					// key stays unhandled and the popup stays open.
					if (model.SelectedItem == null || model.IsSearchProcessing)
					{
						return;
					}

					ClosePopup(ChooserSearchResult<TObj>.Found(model.SelectedItem.Matches.Object));
					e.Handled = true;
					break;
			}
		}
		
		/// <summary>
		/// Upper bound, in milliseconds, on the Return wait.
		/// </summary>
		private const int TimeoutInterval = 1000;
	}
}
