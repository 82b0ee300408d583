/*
 * Print template view of an additional currency that copies four values from the source at
 * construction, so later changes on the source object are not seen through this wrapper.
 */
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	internal sealed class AdditionalCurrency : Wrappers.IAdditionalCurrency
	{
		public AdditionalCurrency(IAdditionalCurrency additionalCurrency)
		{
			Deleted = additionalCurrency.Deleted;
			IsoName = additionalCurrency.IsoName;
			ShortName = additionalCurrency.ShortName;
			ShortNameForGui = additionalCurrency.ShortNameForGui;
		}

		public bool Deleted { get; }

		public string IsoName { get; }

		public string ShortName { get; }

		public string ShortNameForGui { get; }
	}
}
