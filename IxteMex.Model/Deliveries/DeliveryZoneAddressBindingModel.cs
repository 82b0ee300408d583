/*
 * Builds the display texts for one binding between a delivery zone and an address, all computed
 * once in the constructor. StringView joins the postal index and the street name. AdditionalData
 * describes which houses the binding covers.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization.Resources;
using DeliveryZoneAddressBinding = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryZoneAddressBinding;

namespace IxteMex.Model.Deliveries
{
	internal sealed class DeliveryZoneAddressBindingModel : IDeliveryZoneAddressBindingModel
	{
		public DeliveryZoneAddressBindingModel( DeliveryZoneAddressBinding source, IStreet street )
		{
			if( source == null )
				throw new ArgumentNullException( "source" );
			if( street == null )
				throw new ArgumentNullException( "street" );

			this.source = source;
			this.street = street;

			index = source.Index;

			var houses = source.Houses;
			// A blank index gives just the street name. Otherwise the result is the index, a
			// space, then the name.
			stringView = index.IsNullOrWhiteSpace() ? street.Name : index + " " + street.Name;

			// ALL maps to All and EVEN to OnlyEven. Every other range type falls to OnlyOdd.
			var typeName = houses.Type == HousesRangeType.ALL
				? BrdLocalResources.All
				: houses.Type == HousesRangeType.EVEN ? BrdLocalResources.OnlyEven : BrdLocalResources.OnlyOdd;
			// For specific numbers, all of them, blanks included, are joined with ", " after the
			// Houses label, but only if at least one is non-blank; otherwise the text is empty. A
			// bounded range gives, for example, "1 - 99 (" + the OnlyEven text + ")", and an
			// unlimited range gives only the type in parentheses.
			additionalData = houses.Type == HousesRangeType.SPECIFIC_NUMBERS
				? houses.SpecificNumbers.Any(s => !s.IsNullOrWhiteSpace()) ? BrdLocalResources.Houses + " (" + string.Join(", ", houses.SpecificNumbers) + ")" : string.Empty
				: !houses.IsUnlimitedRange ? $"{houses.StartingNumber} - {houses.MaxNumber} ({typeName})" : $"({typeName})";
		}

		public DeliveryZoneAddressBinding Source => source;
		public IStreet Street => street;

		public string Index => index;
		public string StringView => stringView;
		public string AdditionalData => additionalData;

		readonly DeliveryZoneAddressBinding source;
		readonly IStreet street;

		readonly string index;
		readonly string stringView;
		readonly string additionalData;
	}
}
