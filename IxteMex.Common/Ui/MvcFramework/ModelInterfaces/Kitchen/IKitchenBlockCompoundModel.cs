/*
 * A block entry for a compound item, adding only the modifier schema name, the same shape as the
 * copy entry.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockCompoundModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
        string ModifiersSchemaName { get; }
    }
}
