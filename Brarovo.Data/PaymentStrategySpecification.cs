/*
 * Describes pay rules as a main role plus a list of PaymentStrategySpecificationItem entries;
 * PaymentStrategy requires one of these.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PaymentStrategySpecification"), PublicAPI]
    public class PaymentStrategySpecification
    {
        private Role mainRole;

        /// <summary>
        /// Created empty and readonly as a reference, so Items hands out this same list for callers
        /// to fill; an empty list is the starting state.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<PaymentStrategySpecificationItem> items = new List<PaymentStrategySpecificationItem>();

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public PaymentStrategySpecification()
        {
        }

        /// <summary>
        /// Leaves the item list empty; items are added through Items.
        /// </summary>
        public PaymentStrategySpecification(Role mainRole)
        {
            this.mainRole = mainRole;
        }


        public Role MainRole
        {
            get => this.mainRole;
            set => this.mainRole = value;
        }

        public List<PaymentStrategySpecificationItem> Items => this.items;
    }
}
