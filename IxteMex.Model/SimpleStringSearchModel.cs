using System;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;

namespace IxteMex.Model
{
    /// <summary>
    /// A search result row named by the given selector, highlighted as the caller asks.
    /// </summary>
    internal sealed class SimpleStringSearchModel<T> : StringSearchModel<T>
    {
        private readonly Func<T, string> displayNameSelector;

        public SimpleStringSearchModel(SearchMatches<T> matches, Func<T, string> displayNameSelector, bool isHighlighted) : base(matches)
        {
            this.displayNameSelector = displayNameSelector ?? throw new ArgumentNullException(nameof(displayNameSelector));
            IsHighlighted = isHighlighted;
        }

        public override string SearchDisplayName => displayNameSelector(Matches.Object);

        public override bool IsHighlighted { get; }

        public override string AdditionalInfo => null;

        public override string AdditionalBottomInfo => null;
    }
}
