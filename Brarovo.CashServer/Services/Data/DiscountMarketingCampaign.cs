/*
 * Immutable discount campaign made of a name, a total discount, an optional bill comment and the
 * list of DiscountMarketingCampaignOperation entries that make it up. All of these are set once in
 * the constructor and exposed through get-only properties.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using JetBrains.Annotations;


namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Маркетинговая кампания по скидкам
	/// </summary>
	[ValueObject]
	public sealed class DiscountMarketingCampaign
	{
		private readonly string name;
		private readonly decimal totalDiscount;
        private readonly string billComment;
        private readonly IList<DiscountMarketingCampaignOperation> operations;

		/// <summary>
		/// Name and operations must be non-null, while billComment may be null and totalDiscount is
		/// stored as given. The operations list is kept as the same list object the caller passed,
		/// so Operations returns that object, and an empty list is accepted.
		/// </summary>
		public DiscountMarketingCampaign(string name, decimal totalDiscount, string billComment,
		    IList<DiscountMarketingCampaignOperation> operations)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (operations == null)
				throw new ArgumentNullException("operations");

			this.name = name;
			this.totalDiscount = totalDiscount;
		    this.billComment = billComment;
            this.operations = operations;
		}

		/// <summary>
		/// Название
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Суммарная скидка
		/// </summary>
		public decimal TotalDiscount
		{
			get { return totalDiscount; }
		}

        [CanBeNull]
        public string BillComment
		{
            get { return billComment; }
		}

        /// <summary>
        /// Список операций скидки
        /// </summary>
        public IList<DiscountMarketingCampaignOperation> Operations
        {
            get { return operations; }
        }
	}
}
