/*
 * Describes a cash register's settings as a serializable entity keyed by the Id of its Entity
 * base: names, number, serial number, printing and emulation flags, fiscal data options and two
 * mapping lists. Values go out through GetObjectData, which writes the Id and every property under
 * a key equal to its name. They come back through the private constructor, which reads each key
 * and casts it to the property's type. Setters are public except for the two lists, which only
 * this assembly can assign.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Device
{
    /// <summary>
    /// Both the attribute and ISerializable are needed. The attribute lets the formatter accept the
    /// type, and the interface routes it through the custom constructor and GetObjectData instead
    /// of field-by-field copying.
    /// </summary>
    [Serializable]
    internal sealed class CashRegisterInfo : Entity, IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo, ISerializable, IEntity
    {
        /// <inheritdoc />
        public CashRegisterInfo(Guid id) : base(id)
        {
        }

        #region ICashRegisterInfo members

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string FriendlyName { get; set; }

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        public bool HasDriver { get; set; }

        /// <inheritdoc />
        public bool IsVirtual { get; set; }

        /// <inheritdoc />
        public bool FullCheque { get; set; }

        /// <inheritdoc />
        public string SerialNumber { get; set; }

        /// <inheritdoc />
        public bool PrintChange { get; set; }

        /// <inheritdoc />
        public bool PrintNds { get; set; }

        /// <inheritdoc />
        public bool CheckCashDrawer { get; set; }

        /// <inheritdoc />
        public Guid? VirtualChequePrinterId { get; set; }

        /// <inheritdoc />
        public bool EmulateDayShift { get; set; }

        /// <inheritdoc />
        public bool EmulateFiscalCheques { get; set; }

        /// <inheritdoc />
        public bool EmulateFiscalReports { get; set; }

        /// <inheritdoc />
        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        /// <inheritdoc />
        public bool PrintOrderNumber { get; set; }

        /// <inheritdoc />
        public bool IsOfdSupported { get; set; }

        /// <inheritdoc />
        public bool IsOfdVersionHigher10 { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> PaymentTypeToFiscalRegisterPaymentTypeIds { get; internal set; }

        /// <inheritdoc />
        public IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> TaxCategoryToFiscalRegisterTaxItems { get; internal set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Reads back what GetObjectData wrote, and every key must be present or GetValue throws,
        /// so a property added here must also be added there. The Id goes to the base constructor
        /// first.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            FriendlyName = (string)info.GetValue("FriendlyName", typeof(string));
            Number = (int)info.GetValue("Number", typeof(int));
            HasDriver = (bool)info.GetValue("HasDriver", typeof(bool));
            IsVirtual = (bool)info.GetValue("IsVirtual", typeof(bool));
            FullCheque = (bool)info.GetValue("FullCheque", typeof(bool));
            SerialNumber = (string)info.GetValue("SerialNumber", typeof(string));
            PrintChange = (bool)info.GetValue("PrintChange", typeof(bool));
            PrintNds = (bool)info.GetValue("PrintNds", typeof(bool));
            CheckCashDrawer = (bool)info.GetValue("CheckCashDrawer", typeof(bool));
            // A null printer id was written as a null entry and reads back as null, while a set id
            // unboxes to a Guid? with the same value.
            VirtualChequePrinterId = (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
            EmulateDayShift = (bool)info.GetValue("EmulateDayShift", typeof(bool));
            EmulateFiscalCheques = (bool)info.GetValue("EmulateFiscalCheques", typeof(bool));
            EmulateFiscalReports = (bool)info.GetValue("EmulateFiscalReports", typeof(bool));
            // Cast from whatever was stored under this key, and the cast throws if the stream
            // holds a different type.
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool)info.GetValue("PrintOrderNumber", typeof(bool));
            IsOfdSupported = (bool)info.GetValue("IsOfdSupported", typeof(bool));
            IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
            // The lists come back as the concrete list objects that were written, cast to
            // IReadOnlyList, and a null list stays null. Every element must have been serializable
            // for the write to have succeeded.
            PaymentTypeToFiscalRegisterPaymentTypeIds = (IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>)info.GetValue("PaymentTypeToFiscalRegisterPaymentTypeIds", typeof(IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>));
            TaxCategoryToFiscalRegisterTaxItems = (IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>)info.GetValue("TaxCategoryToFiscalRegisterTaxItems", typeof(IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checked before any AddValue, so a null info fails with an argument error instead of
            // a NullReferenceException.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Key names here must match those read in the private constructor, and renaming one
            // stops data written under the old name from being read. Each name may be added once,
            // because a repeated key makes AddValue throw.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("FriendlyName", FriendlyName);
            info.AddValue("Number", Number);
            info.AddValue("HasDriver", HasDriver);
            info.AddValue("IsVirtual", IsVirtual);
            info.AddValue("FullCheque", FullCheque);
            info.AddValue("SerialNumber", SerialNumber);
            info.AddValue("PrintChange", PrintChange);
            info.AddValue("PrintNds", PrintNds);
            info.AddValue("CheckCashDrawer", CheckCashDrawer);
            // The nullable id is boxed, so an unset id stores a null entry rather than a Guid.
            info.AddValue("VirtualChequePrinterId", VirtualChequePrinterId);
            info.AddValue("EmulateDayShift", EmulateDayShift);
            info.AddValue("EmulateFiscalCheques", EmulateFiscalCheques);
            info.AddValue("EmulateFiscalReports", EmulateFiscalReports);
            info.AddValue("CloseEncashmentSetup", CloseEncashmentSetup);
            info.AddValue("PrintOrderNumber", PrintOrderNumber);
            info.AddValue("IsOfdSupported", IsOfdSupported);
            info.AddValue("IsOfdVersionHigher10", IsOfdVersionHigher10);
            info.AddValue("PaymentTypeToFiscalRegisterPaymentTypeIds", PaymentTypeToFiscalRegisterPaymentTypeIds);
            info.AddValue("TaxCategoryToFiscalRegisterTaxItems", TaxCategoryToFiscalRegisterTaxItems);
        }

        Guid IEntity.Id => Id;

        #endregion

    }
}
