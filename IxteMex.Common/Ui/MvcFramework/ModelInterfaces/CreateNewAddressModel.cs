/*
 * Mutable data bag that collects the fields of a new address: free-text address parts, the street
 * identifier and region, a main-address flag, display names, hint texts and an optional distance.
 * Nothing is validated here, and StreetId stays Guid.Empty and Distance stays null until they are
 * set.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class CreateNewAddressModel
	{
		public string Line1 { get; set; }

		public string Line2 { get; set; }

		public string House { get; set; }

		public string Building { get; set; }

		public string Flat { get; set; }

		public string Entrance { get; set; }

		public string Floor { get; set; }

		public string Doorphone { get; set; }

		public string Index { get; set; }

		public string ExternalCartographyId { get; set; }

		public string AdditionalInfo { get; set; }

		public Guid StreetId { get; set; }

		public IRegion Region { get; set; }

		public bool IsMain { get; set; }

		public string StreetName { get; set; }

		public string CityName { get; set; }

		public string HintTitle { get; set; }

		public string HintSubtitle { get; set; }

		public int? Distance { get; set; }
	}
}
