/*
 * Pairs an address model with the text that matched a search.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
	public interface IAddressItemSearchModel
	{
		IAddressModel Address { get; }
		string MatchText { get; }
	}
}
