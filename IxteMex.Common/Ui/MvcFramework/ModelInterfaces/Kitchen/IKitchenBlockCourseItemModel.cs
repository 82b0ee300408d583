/*
 * A block entry for a course number, with a settable link to its containing block.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockCourseItemModel : IKitchenBlockItemModel, IDisposable
    {
        int Course { get; }
        
        IKitchenBlock ParentBlockItem { get; set; }
    }
}
