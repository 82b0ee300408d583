/*
 * Copies a product tag group's Name at construction and exposes it to print templates as a fixed
 * value.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class ProductTagGroup : RF.IProductTagGroup
    {
        [NotNull, UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public string Name { get; }

        internal ProductTagGroup([NotNull] Data.IProductTagGroup productTagGroup)
        {
            Name = productTagGroup.Name;
        }
    }
}
