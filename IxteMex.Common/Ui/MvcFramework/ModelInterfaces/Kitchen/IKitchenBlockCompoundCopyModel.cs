/*
 * A block entry for a copy of a compound item, adding only the modifier schema name.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockCompoundCopyModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
        string ModifiersSchemaName { get; }
    }
}
