/*
 * Immutable single discount entry of a marketing campaign, made of a name, a discount amount and
 * an optional comment.
 */
using System;

using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using JetBrains.Annotations;


namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Операция скидки в маркетинговой кампании
	/// </summary>
	[ValueObject]
	public sealed class DiscountMarketingCampaignOperation
	{
		private readonly string name;
		private readonly decimal discount;
	    private readonly string comment;

        /// <summary>
        /// Only name is required, and a null name throws ArgumentNullException. Discount takes any
        /// decimal, zero or negative included, and comment may be null.
        /// </summary>
        public DiscountMarketingCampaignOperation(string name, decimal discount, string comment)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            this.name = name;
            this.discount = discount;
            this.comment = comment;
        }

		/// <summary>
		/// Название
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Скидка
		/// </summary>
		public decimal Discount
		{
			get { return discount; }
		}

        [CanBeNull]
        public string Comment
        {
            get { return comment; }
        }
	}
}
