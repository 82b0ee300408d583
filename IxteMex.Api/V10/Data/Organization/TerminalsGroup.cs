/*
 * Describes a group of terminals as an entity. It holds the group's name, fiscal section map,
 * price category, service and tab modes, default table and course limit, and records which
 * terminal is main and which are standby. GetObjectData writes the Id and the eleven other
 * properties under keys named after them. The private constructor passes the stored Id to the
 * Entity base, then restores the rest by key.
 */
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization.Sections;


namespace IxteMex.Api.V10.Data.Organization
{
    using Entity = IxteMex.Api.Data.Entity;

    [Serializable]
    sealed class TerminalsGroup : Entity, ITerminalsGroup
    {
        public TerminalsGroup(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Stored as whatever concrete dictionary backs the interface, and cast back only to
        /// IReadOnlyDictionary&lt;Guid, int&gt; on read.
        /// </summary>
        public IReadOnlyDictionary<Guid, int> FiscalSectionMap { get; set; }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public bool AskCashierForMultiCashRegisterPayment { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        public int MaxCourseNumber { get; set; }

        public ServiceMode ServiceMode { get; set; }

        public bool IsTabMode { get; set; }

        public ITable DefaultTable { get; set; }

        /// <summary>
        /// The setter is internal, so the list cannot be replaced from outside the assembly. The
        /// deserialization constructor can still assign it because it runs inside the class.
        /// </summary>
        public IReadOnlyList<ITerminal> StandbyTerminals { get; internal set; }

        public ITerminal MainTerminal { get; set; }

        #region Serialization

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            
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
            // Both are written as object references. If the main terminal is also in the standby
            // list, the formatter keeps one shared object rather than two copies.
            info.AddValue("MainTerminal", MainTerminal);
            info.AddValue("StandbyTerminals", StandbyTerminals);
        }

        /// <summary>
        /// Values are looked up by key, so read order is free. MaxCourseNumber, IsTabMode and the
        /// two bool flags are unboxed directly and throw on a null entry.
        /// </summary>
        private TerminalsGroup(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            FiscalSectionMap = (IReadOnlyDictionary<Guid, int>)info.GetValue("FiscalSectionMap", typeof(IReadOnlyDictionary<Guid, int>));
            Name = (string)info.GetValue("Name", typeof(string));
            ServicePrintOvaldeNexit = (bool)info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            AskCashierForMultiCashRegisterPayment = (bool)info.GetValue("AskCashierForMultiCashRegisterPayment", typeof(bool));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
            MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
            ServiceMode = (ServiceMode)info.GetValue("ServiceMode", typeof(ServiceMode));
            IsTabMode = (bool)info.GetValue("IsTabMode", typeof(bool));
            DefaultTable = (ITable)info.GetValue("DefaultTable", typeof(ITable));
            MainTerminal = (ITerminal)info.GetValue("MainTerminal", typeof(ITerminal));
            StandbyTerminals = (IReadOnlyList<ITerminal>)info.GetValue("StandbyTerminals", typeof(IReadOnlyList<ITerminal>));
        }

        #endregion
    }
}
