/*
 * Immutable pair of a campaign Guid and a flag marking the campaign as a certificate, exposed
 * read-only through IBraratroCard51MarketingCampaign.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51 {
	public sealed class BraratroCard51MarketingCampaign : IBraratroCard51MarketingCampaign {
		private readonly Guid id;
		private readonly bool isCertificate;

		/// <summary>
		/// Leaves Id as Guid.Empty and IsCertificate false.
		/// </summary>
		private BraratroCard51MarketingCampaign(){
		}

		public BraratroCard51MarketingCampaign(Guid id, bool isCertificate) {
			this.id = id;
			this.isCertificate = isCertificate;
		}

		public Guid Id {
			get { return id; }
		}

		public bool IsCertificate {
			get { return isCertificate; }
		}
	}
}
