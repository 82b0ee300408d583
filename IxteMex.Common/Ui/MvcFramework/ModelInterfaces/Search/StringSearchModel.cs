/*
 * Common base for search list entries. It wraps a required match set, and subclasses supply the
 * display name, the highlighting and the extra info lines. Both the action-log text and the
 * debugger display reuse SearchDisplayName.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	[DebuggerDisplay("{ToActionLogString()}")]
	public abstract class StringSearchModel<T> : IStringSearchItemModel, IActionLogDisplayable
	{
		protected StringSearchModel(SearchMatches<T> matches)
		{
			if (matches == null)
			{
				throw new ArgumentNullException("matches");
			}
			this.Matches = matches;
		}

		public SearchMatches<T> Matches { get; }

		public abstract string SearchDisplayName { get; }

		public abstract bool IsHighlighted { get; }

		public string ToActionLogString()
		{
			return this.SearchDisplayName;
		}

		public abstract string AdditionalInfo { get; }

		public abstract string AdditionalBottomInfo { get; }
	}
}
