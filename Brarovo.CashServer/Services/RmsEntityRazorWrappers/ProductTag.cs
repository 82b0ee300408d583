/*
 * Snapshots a product tag for print templates: its Name becomes Value, and its tag group is
 * wrapped through the WrapContext once, in the constructor.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class ProductTag : RF.IProductTag
    {
        [NotNull, UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public string Value { get; }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public RF.IProductTagGroup Group { get; }

        internal ProductTag(Data.IProductTag productTag, WrapContext context)
        {
            Value = productTag.Name;
            Group = context.WrapOrGetWrapped(productTag.ProductTagGroup);
        }
    }
}
