/*
 * Holds a cash register's settings as a mutable entity: names, number, serial number, independent
 * printing, emulation and Ofd flags, an optional virtual cheque printer id, a close-encashment
 * setting, and two mapping lists that link payment types and tax categories to register-side
 * identifiers. No value here is derived from another; each property is read back exactly as it was
 * set. GetObjectData writes Id and all twenty properties under their own names, and the private
 * constructor reads them back by the same keys. Key order does not matter, but a key present on
 * only one side either makes reading fail or drops the value.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Инфо о кассовом аппарате (без драйвера).
  /// </summary>
  [Serializable]
  internal sealed class CashRegisterInfo : Entity, ICashRegisterInfo, ISerializable
  {
    /// <summary>
    /// Only Id is fixed; the booleans start false, Number starts at 0, VirtualChequePrinterId
    /// starts null, and the two mapping lists stay null until assembly code assigns them.
    /// </summary>
    public CashRegisterInfo([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    [CanBeNull]
    public string Name
    {
      get;
      set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public string FriendlyName
    {
      get; set;
    }
    /// <inheritdoc />
    public int Number
    {
      get; set;
    }
    /// <inheritdoc />
    public bool HasDriver
    {
      get; set;
    }
    /// <inheritdoc />
    public bool IsVirtual
    {
      get; set;
    }
    /// <inheritdoc />
    public bool FullCheque
    {
      get; set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public string SerialNumber
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool PrintChange
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool PrintNds
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool CheckCashDrawer
    {
      get;
      set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public Guid? VirtualChequePrinterId
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool EmulateDayShift
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool EmulateFiscalCheques
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool EmulateFiscalReports
    {
      get;
      set;
    }
    /// <inheritdoc />
    public CashRegisterCloseEncashmentSetup CloseEncashmentSetup
    {
      get;
      set;
    }
    /// <inheritdoc />
    public bool PrintOrderNumber
    {
      get; set;
    }
    /// <inheritdoc />
    public bool IsOfdSupported
    {
      get; set;
    }
    /// <inheritdoc />
    public bool IsOfdVersionHigher10
    {
      get; set;
    }
    /// <inheritdoc />
    [NotNull]
    [ItemNotNull]
    public IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> PaymentTypeToFiscalRegisterPaymentTypeIds
    {
      get;
      internal set;
    }
    /// <inheritdoc />
    [NotNull]
    [ItemNotNull]
    public IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> TaxCategoryToFiscalRegisterTaxItems
    {
      get; internal set;
    }
    #region Serialization

    /// <summary>
    /// Formatter-only constructor; Id is read first because the base constructor needs it. The two
    /// mapping lists are stored as returned, without looking into their items, which may still be
    /// under construction.
    /// </summary>
    private CashRegisterInfo([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      FriendlyName = (string)info.GetValue("FriendlyName", typeof(string));
      // No range is checked in either direction, so a register numbered 3 comes back as 3 and a
      // negative number comes back unchanged.
      Number = (int)info.GetValue("Number", typeof(int));
      HasDriver = (bool)info.GetValue("HasDriver", typeof(bool));
      IsVirtual = (bool)info.GetValue("IsVirtual", typeof(bool));
      FullCheque = (bool)info.GetValue("FullCheque", typeof(bool));
      SerialNumber = (string)info.GetValue("SerialNumber", typeof(string));
      PrintChange = (bool)info.GetValue("PrintChange", typeof(bool));
      PrintNds = (bool)info.GetValue("PrintNds", typeof(bool));
      CheckCashDrawer = (bool)info.GetValue("CheckCashDrawer", typeof(bool));
      // A null id is written as null and read back as null through the Guid? cast, while a set id
      // comes back as the same Guid.
      VirtualChequePrinterId= (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
      EmulateDayShift = (bool)info.GetValue("EmulateDayShift", typeof(bool));
      EmulateFiscalCheques= (bool)info.GetValue("EmulateFiscalCheques", typeof(bool));
      EmulateFiscalReports= (bool)info.GetValue("EmulateFiscalReports", typeof(bool));
      CloseEncashmentSetup= (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
      PrintOrderNumber= (bool)info.GetValue("PrintOrderNumber", typeof(bool));
      IsOfdSupported= (bool)info.GetValue("IsOfdSupported", typeof(bool));
      IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
      PaymentTypeToFiscalRegisterPaymentTypeIds = (IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>)info.GetValue("PaymentTypeToFiscalRegisterPaymentTypeIds", typeof(IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>));
      TaxCategoryToFiscalRegisterTaxItems = (IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>)info.GetValue("TaxCategoryToFiscalRegisterTaxItems", typeof(IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>));

    }

    /// <summary>
    /// LinkDemand limits the immediate caller of GetObjectData to code granted the serialization
    /// formatter permission wherever code access security is enforced.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      // Only the write side checks info; a null info fails here with ArgumentNullException before
      // any entry is added.
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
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
      info.AddValue("VirtualChequePrinterId", VirtualChequePrinterId);
      info.AddValue("EmulateDayShift", EmulateDayShift);
      info.AddValue("EmulateFiscalCheques", EmulateFiscalCheques);
      info.AddValue("EmulateFiscalReports", EmulateFiscalReports);
      info.AddValue("CloseEncashmentSetup", CloseEncashmentSetup);
      info.AddValue("PrintOrderNumber", PrintOrderNumber);
      info.AddValue("IsOfdSupported", IsOfdSupported);
      info.AddValue("IsOfdVersionHigher10", IsOfdVersionHigher10);
      // The mapping lists are added as objects, so each mapping item is serialized together with
      // the register.
      info.AddValue("PaymentTypeToFiscalRegisterPaymentTypeIds", PaymentTypeToFiscalRegisterPaymentTypeIds);
      info.AddValue("TaxCategoryToFiscalRegisterTaxItems", TaxCategoryToFiscalRegisterTaxItems);
    }

    #endregion
  }
}
