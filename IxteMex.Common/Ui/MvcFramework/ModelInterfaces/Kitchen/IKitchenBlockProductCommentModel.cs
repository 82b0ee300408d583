/*
 * A block entry for a product comment, with a settable containing block, a combo flag, the comment
 * model and a height.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockProductCommentModel : IKitchenBlockItemModel, IDisposable
    {
        IKitchenBlock ParentBlockItem { get; set; }

        bool IsForCombo { get; }

        IKitchenOrderItemProductCommentModel Comment { get; }
        
        /// <summary>
        /// A double alongside IKitchenBlock.Height, giving this entry's own height contribution.
        /// </summary>
        double ConventionalHeight { get; }
    }
}
