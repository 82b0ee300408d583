/*
 * Carries one child modifier's settings: the product, the default, minimum, maximum and
 * free-of-charge amounts, and two flags. It implements the V5 interface through the IxteMexApiV5
 * extern alias, which keeps that assembly's same-named namespaces apart from this one. It also
 * serializes itself. GetObjectData writes each of the seven properties under a string key, and the
 * private constructor reads the same seven keys back, so renaming a key on only one side makes
 * deserialization throw.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// [Serializable] is still needed alongside ISerializable; without it the formatter rejects the
    /// type before GetObjectData is ever called.
    /// </summary>
    [Serializable]
    internal sealed class ChildModifier : IChildModifier, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="ChildModifier"/>.
        /// </summary>
        public ChildModifier()
        {}

        /// <summary>
        /// Не зависит ли количество модификатора от количества родительского элемента
        /// </summary>
        public bool AmountIndependentOfParentAmount { get; set; }

        /// <summary>
        /// Модифицирующий продукт
        /// </summary>
        public IProduct Product { get; set; }

        /// <summary>
        /// Количество модификатора по умолчанию
        /// </summary>
        public int DefaultAmount { get; set; }

        /// <summary>
        /// Скрывать ли модификатор, если задано количество по умолчанию
        /// </summary>
        public bool HideIfDefaultAmount { get; set; }

        /// <summary>
        /// Минимальное количество
        /// </summary>
        public int MinimumAmount { get; set; }

        /// <summary>
        /// Максимальное количество модификатора
        /// </summary>
        public int MaximumAmount { get; set; }

        /// <summary>
        /// Бесплатное количество модификатора
        /// </summary>
        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// The formatter calls this when deserializing; private is enough because the class is
        /// sealed.
        /// </summary>
        private ChildModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            // A null Product is written and read back as null. A non-null one is rebuilt by the
            // formatter, so its own type must be serializable as well.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
            HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        /// <summary>
        /// The link demand requires any caller that binds to this method to hold the
        /// serialization-formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }
    }
}
