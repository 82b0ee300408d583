/*
 * Wraps the cash server's discount marketing campaign data in read-only objects that implement the
 * template model interfaces used by cheque templates. The outer constructor copies the
 * collection's total discount and builds one campaign wrapper per source campaign. Each campaign
 * wrapper in turn builds one operation wrapper per source operation. All copying happens eagerly
 * in constructors, so the wrappers keep their own values and lists rather than reading the source
 * objects later.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
    internal sealed class DiscountMarketingCampaigns : IDiscountMarketingCampaigns
    {
        /// <summary>
        /// Holds one campaign's name, total discount, bill comment and its operations, all copied
        /// when it is constructed.
        /// </summary>
        private sealed class DiscountMarketingCampaign : IDiscountMarketingCampaign
        {
            /// <summary>
            /// Holds one operation line of a campaign: its name, discount and comment, copied from
            /// the source operation.
            /// </summary>
            private sealed class DiscountMarketingCampaignOperation : IDiscountMarketingCampaignOperation
            {
                private readonly string name;
                private readonly decimal discount;
                private readonly string comment;

                internal DiscountMarketingCampaignOperation(Brarovo.CashServer.Services.Data.DiscountMarketingCampaignOperation operation)
                {
                    // A null item in a campaign's Operations sequence ends up here, so it fails
                    // while the whole collection is being built.
                    if(operation == null)
                    {
                        throw new ArgumentNullException("operation");
                    }
                    name = operation.Name;
                    discount = operation.Discount;
                    comment = operation.Comment;
                }

                public string Name
                {
                    get
                    {
                        return name;
                    }
                }

                public decimal Discount
                {
                    get
                    {
                        return discount;
                    }
                }

                public string Comment
                {
                    get
                    {
                        return comment;
                    }
                }
            }

            private readonly string name;
            private readonly decimal totalDiscount;
            private readonly string billComment;
            private readonly IEnumerable<IDiscountMarketingCampaignOperation> operations;

            internal DiscountMarketingCampaign(Brarovo.CashServer.Services.Data.DiscountMarketingCampaign campaign)
            {
                if(campaign == null)
                {
                    throw new ArgumentNullException("campaign");
                }
                name = campaign.Name;
                totalDiscount = campaign.TotalDiscount;
                billComment = campaign.BillComment;
                // ToList builds every operation wrapper now rather than when a template enumerates
                // the sequence. AsReadOnly stops a caller from casting the result back to a list
                // and changing it. A null Operations sequence is not checked here and makes Select
                // throw.
                operations = campaign.Operations.Select(operation => new DiscountMarketingCampaignOperation(operation)).ToList().AsReadOnly();
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public decimal TotalDiscount
            {
                get
                {
                    return totalDiscount;
                }
            }

            public string BillComment
            {
                get
                {
                    return billComment;
                }
            }

            public IEnumerable<IDiscountMarketingCampaignOperation> Operations
            {
                get
                {
                    return operations;
                }
            }
        }

        /// <summary>
        /// Copied from the collection as it is, not summed from the campaigns' TotalDiscount
        /// values, so the two can disagree if the source does.
        /// </summary>
        private readonly decimal totalDiscount;
        private readonly IEnumerable<IDiscountMarketingCampaign> campaigns;

        internal DiscountMarketingCampaigns(DiscountMarketingCampaignsCollection campaignsCollection)
        {
            if(campaignsCollection == null)
            {
                throw new ArgumentNullException("campaignsCollection");
            }
            // Checked explicitly so the exception names the caller's parameter, instead of Select
            // throwing on a null source.
            if(campaignsCollection.Campaigns == null)
            {
                throw new ArgumentException("Campaigns property of campaigns collection is null", "campaignsCollection");
            }
            totalDiscount = campaignsCollection.TotalDiscount;
            // An empty Campaigns sequence gives an empty read-only list, never null, so templates
            // can enumerate it without a null check.
            campaigns =
                campaignsCollection.Campaigns.Select(
                    campaign =>
                        new DiscountMarketingCampaign(campaign))
                    .ToList()
                    .AsReadOnly();
        }

        public decimal TotalDiscount
        {
            get
            {
                return totalDiscount;
            }
        }

        public IEnumerable<IDiscountMarketingCampaign> Campaigns
        {
            get
            {
                return campaigns;
            }
        }
    }
}
