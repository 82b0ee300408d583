/*
 * Searches marketing sources, starting from an initially selected one, and returns a bool paired
 * with the chosen source.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.Interfaces
{
	public interface IMarketingSourceOperationsController
	{
		Pair<bool, IMarketingSource> Search(IMarketingSource initiallySelectedSource);
	}
}
