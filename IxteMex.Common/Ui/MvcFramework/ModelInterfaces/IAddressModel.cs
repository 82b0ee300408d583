/*
 * Editable address with change notification and disposal. It holds free-text lines, hint fields,
 * an optional distance, region and street references, and strings for parts such as house, flat
 * and floor. Comparison, copying, updating from the service Address type, cloning, trimming and
 * conversion back to Address are declared alongside.
 */
using System;
using System.ComponentModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Address = Brarovo.CashServer.Services.Data.Address;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IAddressModel : INotifyPropertyChanged, IDisposable
	{
		bool FieldsEqualsTo(IAddressModel addressModel);
		IAddressModel Assign(IAddressModel source);
		IAddressModel Update(Address baseAddress);
		IAddressModel Clone();

		void TrimStringProperties();
		Address ToAddress();

		string Line1 { get; set; }
		string Line2 { get; set; }
		string HintTitle { get; set; }
		string HintSubtitle { get; set; }
		/// <summary>
		/// Distance is nullable, so an address may carry no distance at all.
		/// </summary>
		int? Distance { get; set; }
		IRegion Region { get; set; }
		IStreet Street { get; set; }

		string Title { get; set; }
		string House { get; set; }
		string Building { get; set; }
		string Flat { get; set; }
		string Entrance { get; set; }
		string Floor { get; set; }
		string Doorphone { get; set; }
		string Index { get; set; }
		string ExternalCartographyId { get; set; }
		string AdditionalInfo { get; set; }
		string StringView { get; }
		string StringViewWithRegion { get; }

		bool IsMain { get; set; }
		bool UseAddressCity { get; set; }
		bool IsNewAddress { get; set; }
		/// <summary>
		/// These per-field validity flags are read-only and separate from IsValidInput.
		/// </summary>
		bool IsValidCity { get; }
		bool IsValidLine1 { get; }
		bool IsValidStreet { get; }

		bool IsValidInput { get; }

		string StreetName { get; set; }
		string CityName { get; set; }
	}
}
