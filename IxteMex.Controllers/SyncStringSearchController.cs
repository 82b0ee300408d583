/*
 * Searches synchronously: after the base class's empty-string handling, a null Model.SourceItems
 * leaves the results untouched; otherwise a Searcher capped at MaxSearchResultsCount filters the
 * items by the model's algorithm and search string, and the list goes, with Model.WhereFunc, to
 * UpdateModelBySearchResults.
 */
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Controllers
{
	internal sealed class SyncStringSearchController<TSource, TResult> : StringSearchController<TSource, TResult>
		where TResult : StringSearchModel<TSource>
	{
		private readonly Searcher<TSource> searcher;

		public SyncStringSearchController(IStringSearchModel<TSource, TResult> model, IPopup popup) : base(model, popup)
		{
			searcher = new Searcher<TSource>(MaxSearchResultsCount);
		}

		protected override void SearchImpl()
		{
			if (UpdateMatchesIfSearchStringEmpty())
				return;

			if (Model.SourceItems == null)
				return;

			UpdateModelBySearchResults(searcher.FilterMatch(Model.SourceItems, Model.SearchAlgorithm, Model.SearchString).ToList(), Model.WhereFunc);
		}
	}
}
