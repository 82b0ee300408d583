/*
 * Address split into separate string parts; IFrontCorporatedProperties exposes one as
 * DetailedAddress.
 */
namespace Brarovo.CashServer.Services.Data {
	public interface ILegalAddress {
		string ZipCode { get; }
		string Country { get; }
		string City { get; }
		string Street { get; }
		string House { get; }
		string Building { get; }
	}
}
