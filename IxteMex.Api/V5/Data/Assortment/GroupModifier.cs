/*
 * Carries a modifier group: its product group, its child modifiers and the group's amount limits.
 * It serializes them through ISerializable, with GetObjectData writing each value by key and the
 * private constructor reading the same keys back.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Assortment
{
    [Serializable]
    internal sealed class GroupModifier : IGroupModifier, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="GroupModifier"/>.
        /// </summary>
        public GroupModifier()
        {}

        /// <summary>
        /// Группа продуктов
        /// </summary>
        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Дочерние модификаторы
        /// </summary>
        public IReadOnlyList<IChildModifier> Items { get; internal set; }

        /// <summary>
        /// Минимальное количество
        /// </summary>
        public int MinimumAmount { get; set; }

        /// <summary>
        /// Максимальное количество
        /// </summary>
        public int MaximumAmount { get; set; }

        /// <summary>
        /// Бесплатное количество
        /// </summary>
        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Rebuilds the group from the keys written by GetObjectData; each GetValue throws if its
        /// key is absent.
        /// </summary>
        private GroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // Items comes back as the concrete list GetObjectData stored, cast to the interface. A
            // null list stays null, and each element must itself be serializable.
            Items = (IReadOnlyList<IChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This check runs before any AddValue, so a null info fails with the parameter name
            // instead of a NullReferenceException.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("ProductGroup", ProductGroup);
            // Items is added as one value, so the formatter serializes the list together with its
            // child modifier entries.
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }
    }
}
