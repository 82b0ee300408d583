/*
 * Holds a terminals group entity: its name, service settings, price category, default table,
 * fiscal section map, and main and standby terminals. It round-trips through a .NET formatter as a
 * whole graph. GetObjectData writes the Id and all eleven properties under keys named after them,
 * and the private constructor reads the same keys back, giving the Id to the Entity base.
 * Referenced objects such as the terminals and the table are serialized with the group, so each
 * must itself be serializable.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    [IdProperty(nameof(Id))]
    [EqualityIndependentOfType]
    internal sealed class TerminalsGroup : Entity, ITerminalsGroup, ISerializable
    {
        public TerminalsGroup(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Maps a Guid to an int. The map is stored as one object, so its concrete dictionary type
        /// and every entry round-trip, and a null map comes back as null.
        /// </summary>
        public IReadOnlyDictionary<Guid, int> FiscalSectionMap { get; set; }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public bool AskCashierForMultiCashRegisterPayment { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        /// <summary>
        /// A plain int with no range check: 0 or a negative value is stored and restored as is.
        /// </summary>
        public int MaxCourseNumber { get; set; }

        public ServiceMode ServiceMode { get; set; }

        public bool IsTabMode { get; set; }

        public ITable DefaultTable { get; set; }

        public ITerminal MainTerminal { get; set; }

        /// <summary>
        /// Only code in this assembly can set the list. A Terminal that appears both here and as
        /// MainTerminal is written once by the formatter and read back as one shared object.
        /// </summary>
        public IReadOnlyList<ITerminal> StandbyTerminals { get; internal set; }

        private TerminalsGroup(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            FiscalSectionMap = (IReadOnlyDictionary<Guid, int>) info.GetValue
                ("FiscalSectionMap", typeof(IReadOnlyDictionary<Guid, int>));
            Name = (string) info.GetValue("Name", typeof(string));
            ServicePrintOvaldeNexit = (bool) info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            AskCashierForMultiCashRegisterPayment = (bool) info.GetValue
                ("AskCashierForMultiCashRegisterPayment", typeof(bool));
            PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof(IPriceCategory));
            MaxCourseNumber = (int) info.GetValue("MaxCourseNumber", typeof(int));
            // AddValue wrote the enum as a boxed ServiceMode, and GetValue converts the stored
            // value back to that enum type before the cast.
            ServiceMode = (ServiceMode) info.GetValue("ServiceMode", typeof(ServiceMode));
            IsTabMode = (bool) info.GetValue("IsTabMode", typeof(bool));
            DefaultTable = (ITable) info.GetValue("DefaultTable", typeof(ITable));
            MainTerminal = (ITerminal) info.GetValue("MainTerminal", typeof(ITerminal));
            StandbyTerminals = (IReadOnlyList<ITerminal>) info.GetValue
                ("StandbyTerminals", typeof(IReadOnlyList<ITerminal>));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("FiscalSectionMap", FiscalSectionMap);
            info.AddValue("Name", Name);
            info.AddValue("ServicePrintOvaldeNexit", ServicePrintOvaldeNexit);
            info.AddValue("AskCashierForMultiCashRegisterPayment", AskCashierForMultiCashRegisterPayment);
            info.AddValue("PriceCategory", PriceCategory);
            info.AddValue("MaxCourseNumber", MaxCourseNumber);
            info.AddValue("ServiceMode", ServiceMode);
            info.AddValue("IsTabMode", IsTabMode);
            info.AddValue("DefaultTable", DefaultTable);
            info.AddValue("MainTerminal", MainTerminal);
            info.AddValue("StandbyTerminals", StandbyTerminals);
        }

        #endregion
    }
}
