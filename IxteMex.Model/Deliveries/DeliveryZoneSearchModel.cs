/*
 * Presents one zone-address binding as a search result. Its texts are the binding's StringView,
 * the name of the street's city, and the house-range text, and the result is never highlighted.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.Deliveries
{
	public sealed class DeliveryZoneSearchModel : StringSearchModel<IDeliveryZoneAddressBindingModel>
	{
		public DeliveryZoneSearchModel( SearchMatches<IDeliveryZoneAddressBindingModel> matches ) : base( matches )
		{}

		public override string SearchDisplayName => Matches.Object.StringView;
		/// <summary>
		/// Read on each access through the binding's street, which the binding's constructor
		/// requires to be non-null.
		/// </summary>
		public override string AdditionalInfo => Matches.Object.Street.City.Name;
		public override string AdditionalBottomInfo => Matches.Object.AdditionalData;
		public override bool IsHighlighted => false;
	}
}
