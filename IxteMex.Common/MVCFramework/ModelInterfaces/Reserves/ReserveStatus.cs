using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
    /// <summary> Статус резерва </summary>
    [Flags]
    public enum ReserveStatus
    {
        /// <summary> Новый - гости пришли, но заказа еще нет </summary>
        New = 1,
        /// <summary> Едят - гости едят </summary>
        Eating = 2,
        /// <summary> Закрыт - резерв более не активен, все заказы по нему закрыты/перенесены/отменены </summary>
        Closed = 4,

        /// <summary>
        /// Flag combination of New and Eating. Test it with a bitwise AND, because no single status
        /// equals it.
        /// </summary>
        OpenedStatuses = New | Eating
    }
}
