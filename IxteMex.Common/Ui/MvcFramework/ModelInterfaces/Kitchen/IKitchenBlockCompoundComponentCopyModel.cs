/*
 * A block entry for a copy of one component of a compound item, showing the kitchen name and two
 * position flags.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockCompoundComponentCopyModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
        string KitchenName { get; }

        /// <summary>
        /// IsLeft and IsSingle describe where the component sits; both are read-only.
        /// </summary>
        bool IsLeft { get; }

        bool IsSingle { get; }
    }
}
