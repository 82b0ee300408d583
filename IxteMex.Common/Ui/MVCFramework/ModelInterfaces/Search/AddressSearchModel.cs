/*
 * Adapts an address match for the search list: the display name is the address's hint title, or
 * its first line when that title is null or empty. The hint subtitle becomes the extra info, and
 * no bottom info is given.
 */
using Brarovo.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;

namespace IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Search
{
    public sealed class AddressSearchModel: StringSearchModel<IAddress>
    {
        public AddressSearchModel(SearchMatches<IAddress> matches):base(matches)
        {
        }

        /// <summary>
        /// Get-only and never assigned in this class, so it stays false.
        /// </summary>
        public override bool IsHighlighted { get; }

        public override string SearchDisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(Matches.Object.HintTitle))
                {
                    return Matches.Object.HintTitle;
                }
                return Matches.Object.Line1;
            }
        }

        public override string AdditionalInfo => Matches.Object.HintSubtitle;

        public override string AdditionalBottomInfo => null;
    }
}
