/*
 * Adds skip and custom buttons on top of the default OK and edit handling. Both handlers ignore
 * events from other models. Skip closes the popup with null by default. Custom goes to the string
 * overload when the search string is non-empty and to the parameterless abstract hook otherwise,
 * and by default the string overload also ends in that hook.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers {
	/// <summary>
	/// Represents base type for StringSearch controllers with skip and custom buttons support
	/// </summary>
	internal abstract class StringSearchCustomButtonControllerBase<TSource, TResult>
		: StringSearchDefaultButtonController<TSource, TResult>
		where TResult : StringSearchModel<TSource> {

		protected StringSearchCustomButtonControllerBase(IPopup control, IStringSearchModel<TSource, TResult> model)
			: base(model, control) {
			Events.StringSearchCustomButtonClick += Events_StringSearchCustomButtonClick;
			Events.StringSearchSkipButtonClick += Events_StringSearchSkipButtonClick;
		}

		protected virtual void OnStringSearchSkipButtonClick(IStringSearchModel model) {
			// Closes with null rather than a Maybe, which separates a skip from a cancel.
			ClosePopup(null);
		}

		protected virtual void OnStringSearchCustomButtonClick(string searchString) {
			OnStringSearchCustomButtonClick();
		}

		protected abstract void OnStringSearchCustomButtonClick();

		private void Events_StringSearchCustomButtonClick(object sender, ModelEventArgs<object> e) {
			var model = e.Model as IStringSearchModel;

			if (!NeedHandleEvent(e.Model)) return;

			// A null or empty search string goes straight to the abstract hook, so only overrides
			// of the string overload ever see the text.
			if (!string.IsNullOrEmpty(model?.SearchString))
				OnStringSearchCustomButtonClick(model.SearchString);
			else
				OnStringSearchCustomButtonClick();
		}

		private void Events_StringSearchSkipButtonClick(object sender, ModelEventArgs<object> e) {
			if (!NeedHandleEvent(e.Model)) return;
			var model = e.Model as IStringSearchModel;
			OnStringSearchSkipButtonClick(model);
		}
	}
}
