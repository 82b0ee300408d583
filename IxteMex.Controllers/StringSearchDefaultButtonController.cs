/*
 * Handles OK and edit clicks for a search popup, ignoring events raised by other models. OK closes
 * the popup with the selected item's matches. Edit calls a virtual hook that does nothing by
 * default. Subclasses can close with their own value through ExitWithManualSelectedAnswer.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers {
	internal class StringSearchDefaultButtonController<TSource, TResult> : StringSearchControllerBase<TSource, TResult>
		where TResult : StringSearchModel<TSource> {
		public StringSearchDefaultButtonController(IStringSearchModel<TSource, TResult> model, IPopup popup)
			: base(model, popup) {
			Events.StringSearchOkButtonClick += Events_StringSearchOkButtonClick;
			Events.StringSearchEditButtonClick += Events_StringSearchEditButtonClick;
		}

		private void Events_StringSearchOkButtonClick(object sender, ModelEventArgs<object> e) {
			if (!NeedHandleEvent(e.Model)) return;
			OnStringSearchOkButtonClick();
		}

		protected virtual void OnStringSearchOkButtonClick() {
			// Requires a selection, because SelectedItem.Matches is read without a null check.
			ClosePopup(new Maybe<SearchMatches<TSource>>(Model.SelectedItem.Matches));
		}

		private void Events_StringSearchEditButtonClick(object sender, ModelEventArgs<object> e) {
			if (!NeedHandleEvent(e.Model)) return;
			OnStringSearchEditButtonClick(e);
		}

		protected virtual void OnStringSearchEditButtonClick(ModelEventArgs<object> e) {}

		protected void ExitWithManualSelectedAnswer(TSource result) {
			// A manually supplied value is wrapped as a best match, just like an item chosen from
			// the list.
			ClosePopup(new Maybe<SearchMatches<TSource>>(new SearchMatches<TSource>(result, bestMatch: true)));
		}
	}

}
