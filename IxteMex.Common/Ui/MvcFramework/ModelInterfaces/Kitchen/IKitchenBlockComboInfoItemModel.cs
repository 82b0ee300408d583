/*
 * A block entry showing combo information, with a settable link back to the block that contains
 * it.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockComboInfoItemModel : IKitchenBlockItemModel, IDisposable
    {
        IKitchenOrderCombo ComboInfo { get; }

        /// <summary>
        /// Settable, so an entry can be attached to its containing block after it is created.
        /// </summary>
        IKitchenBlock ParentBlockItem { get; set; }
    }
}
