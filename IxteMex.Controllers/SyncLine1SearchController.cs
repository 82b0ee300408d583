/*
 * Searches synchronously: when the base class's empty-string handling does not apply, a Searcher
 * capped at MaxSearchResultsCount filters Model.SourceItems by the model's algorithm and search
 * string, and the list goes to UpdateModelBySearchResults with Model.WhereFunc.
 */
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Controllers
{
	internal sealed class SyncLine1SearchController<TSource, TResult> : StringSearchController<TSource, TResult>
		where TResult : StringSearchModel<TSource>
	{
		private readonly Searcher<TSource> searcher;

		public SyncLine1SearchController(IStringSearchModel<TSource, TResult> model, IPopup popup) : base(model, popup)
		{
			searcher = new Searcher<TSource>(MaxSearchResultsCount);
		}

		protected override void SearchImpl()
		{
			if (UpdateMatchesIfSearchStringEmpty())
				return;

			UpdateModelBySearchResults(searcher.FilterMatch(Model.SourceItems, Model.SearchAlgorithm, Model.SearchString).ToList(), Model.WhereFunc);
		}
	}
}
