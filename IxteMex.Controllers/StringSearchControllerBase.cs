/*
 * Holds the search model and the configured result cap for derived search controllers, and
 * provides the check that an event belongs to this popup.
 */
using System;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers {
	internal abstract class StringSearchControllerBase<TSource, TResult> : PopupController
		where TResult : StringSearchModel<TSource> {

		protected StringSearchControllerBase(IStringSearchModel<TSource, TResult> model, IPopup popup)
			: base(popup) {
			Model = model;
			MaxSearchResultsCount = Controller.Services.Config.CashServerConfig.MaxSearchResults;
		}

		protected readonly IStringSearchModel<TSource, TResult> Model;
		protected readonly int MaxSearchResultsCount;

		/// <summary>
		/// An event belongs here when its model Equals this model. A null model throws.
		/// </summary>
		protected bool NeedHandleEvent(object model) {
			if (model == null) throw new ArgumentNullException(nameof(model));
			return Model.Equals(model);
		}
	}
}
