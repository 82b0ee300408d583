/*
 * Read-only campaign view with a Guid identity and one boolean flag; nothing is settable.
 */
using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	public interface IBraratroCard51MarketingCampaign
	{
		Guid Id { get; }
		bool IsCertificate { get; }

	}
}
