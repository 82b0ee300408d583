extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;
using Brarovo.Framework.Attributes.JetBrains;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Device
{
    /// <summary>
    /// Информация о кассе
    /// </summary>
    [Serializable]
    internal sealed class CashRegisterInfo : Api.Data.Entity, ICashRegisterInfo, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// Builds a new register description under the given id. Every other field keeps its
        /// default until a caller sets it.
        /// </summary>
        public CashRegisterInfo(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Техническое название кассы. Например, "First".
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Имя кассы, которое отображается в UI. Например "Касса 1".
        /// </summary>
        public string FriendlyName { get; set; }

        /// <summary>
        /// Номер кассы.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// true, если драйвер кассы установлен (и, соответственно, касса готова к работе), иначе - false.
        /// </summary>
        public bool HasDriver { get; set; }

        /// <summary>
        /// true, если это касса генерального печатника, иначе - false.
        /// </summary>
        public bool IsVirtual { get; set; }

        /// <summary>
        /// true, если на кассе печатаются внешние препэи, иначе - false.
        /// </summary>
        public bool FullCheque { get; set; }

        /// <summary>
        /// Серийный номер кассы
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// true  - печатать корректирующий чек на сумму сдачи,
        /// false - чек на сумму сдачи печатает драйвер
        /// </summary>
        public bool PrintChange { get; set; }

        /// <summary>
        /// true  - печатать строку НДС 0% на фискальном чеке,
        /// false - не печатать строку НДС 0% на фискальном чеке
        /// </summary>
        public bool PrintNds { get; set; }

        /// <summary>
        /// true  - драйвер кассы включен, проверять ящик ККМ после закрытия и пробития чека,
        /// false - не проверять ящик ККМ после закрытия и пробития чека
        /// </summary>
        public bool CheckCashDrawer { get; set; }

        /// <summary>
        /// Идентификатор виртуального принтера для печати чеков
        /// </summary>
        [CanBeNull]
        public Guid? VirtualChequePrinterId { get; set; }

        /// <summary>
        /// true  - Открывать смену на кассире, при открытии смены на Кассе
        /// false - не открывать смену на кассире, при открытии смены на Кассе
        /// </summary>
        public bool EmulateDayShift { get; set; }

        /// <summary>
        /// true  - печатаются фискальные чеки
        /// false - не печатаются фискальные чеки
        /// </summary>
        public bool EmulateFiscalCheques { get; set; }

        /// <summary>
        /// true  - печатаются фискальные Z-отчеты
        /// false - не печатаются фискальные Z-отчеты
        /// </summary>
        public bool EmulateFiscalReports { get; set; }

        /// <summary>
        /// Параметры закрытия инкассации
        /// </summary>
        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        /// <summary>
        /// Пробивать номер заказа на фискальном чеке
        /// </summary>
        public bool PrintOrderNumber { get; set; }

        /// <summary>
        /// Признак того, что ККТ имеет поддержку ОФД.
        /// </summary>
        public bool IsOfdSupported { get; set; }

        /// <summary>
        /// Признак того, что драйвер ККТ поддерживает версию ОФД выше 1.0.
        /// </summary>
        public bool IsOfdVersionHigher10 { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// The formatter calls this constructor through reflection when it rebuilds the object, so
        /// it must stay even though nothing in the code calls it. Each key read here must match a
        /// key written in GetObjectData. A missing key makes GetValue throw SerializationException,
        /// so a field added on only one side breaks reading data written by the other side.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Name, FriendlyName and SerialNumber may come back null, because GetObjectData writes
            // them without a null check.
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
            // A null written for the nullable Guid comes back as null, and the cast keeps it null.
            // A register with no virtual cheque printer therefore round-trips without an
            // exception.
            VirtualChequePrinterId = (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
            EmulateDayShift = (bool)info.GetValue("EmulateDayShift", typeof(bool));
            EmulateFiscalCheques = (bool)info.GetValue("EmulateFiscalCheques", typeof(bool));
            EmulateFiscalReports = (bool)info.GetValue("EmulateFiscalReports", typeof(bool));
            // The stored object is rebuilt as a nested part of the same graph. Its runtime type
            // must be serializable itself, or writing this register fails.
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool)info.GetValue("PrintOrderNumber", typeof(bool));
            IsOfdSupported = (bool)info.GetValue("IsOfdSupported", typeof(bool));
            IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejecting a null info here gives a clear argument error instead of a
            // NullReferenceException on the first AddValue.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            // The keys written here and the keys read in the private constructor form the wire
            // contract. Renaming a key or a property on one side only means the data can no longer
            // be read.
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
            // A null Guid? is boxed as null and stored under its key, so the key is always present
            // when the value is read back.
            info.AddValue("VirtualChequePrinterId", VirtualChequePrinterId);
            info.AddValue("EmulateDayShift", EmulateDayShift);
            info.AddValue("EmulateFiscalCheques", EmulateFiscalCheques);
            info.AddValue("EmulateFiscalReports", EmulateFiscalReports);
            info.AddValue("CloseEncashmentSetup", CloseEncashmentSetup);
            info.AddValue("PrintOrderNumber", PrintOrderNumber);
            info.AddValue("IsOfdSupported", IsOfdSupported);
            info.AddValue("IsOfdVersionHigher10", IsOfdVersionHigher10);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// The explicit implementation returns the base Id. Callers that see the object only as
        /// Api.Data.Common.IEntity get the same identifier that is serialized under "Id".
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
