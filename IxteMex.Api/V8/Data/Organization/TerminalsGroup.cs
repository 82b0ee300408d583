/*
 * Describes a group of terminals as an Entity. The group has a name, a map from Guid keys to int
 * fiscal section values, a price category, course and service settings, a default table, and one
 * main terminal with a list of standby terminals. It round-trips the id and eleven properties
 * through formatter serialization by name. The nested objects (the price category, the table, and
 * the ITerminal objects, which Terminal implements) are serialized together with the group.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class TerminalsGroup : IxteMex.Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup, ISerializable, IEntity
    {
        public TerminalsGroup(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The map is written as one object, so its runtime type must be serializable by the
        /// formatter; an empty map is stored as it is.
        /// </summary>
        public IReadOnlyDictionary<Guid, int> FiscalSectionMap { get; set; }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public bool AskCashierForMultiCashRegisterPayment { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        /// <summary>
        /// Max course number.
        /// </summary>
        public int MaxCourseNumber { get; set; }

        public ServiceMode ServiceMode { get; set; }

        public bool IsTabMode { get; set; }

        public ITable DefaultTable { get; set; }

        public ITerminal MainTerminal { get; set; }

        /// <summary>
        /// Only code in this assembly can replace the standby list, and nothing here keeps
        /// MainTerminal out of it.
        /// </summary>
        public IReadOnlyList<ITerminal> StandbyTerminals { get; internal set; }

        #region Serialize/deserialize

        /// <summary>
        /// The id is read in the base-constructor call because Entity takes it as a constructor
        /// argument. A missing key, here or below, makes GetValue throw SerializationException.
        /// </summary>
        private TerminalsGroup(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // If the stored map is itself ISerializable, as Dictionary<TKey, TValue> is, its
            // entries may be filled in only after deserialization finishes, so it is just stored
            // here.
            FiscalSectionMap = (IReadOnlyDictionary<Guid, int>)info.GetValue("FiscalSectionMap", typeof(IReadOnlyDictionary<Guid, int>));
            Name = (string)info.GetValue("Name", typeof(string));
            ServicePrintOvaldeNexit = (bool)info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            AskCashierForMultiCashRegisterPayment = (bool)info.GetValue("AskCashierForMultiCashRegisterPayment", typeof(bool));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
            MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
            ServiceMode = (ServiceMode)info.GetValue("ServiceMode", typeof(ServiceMode));
            IsTabMode = (bool) info.GetValue("IsTabMode", typeof(bool));
            DefaultTable = (ITable) info.GetValue("DefaultTable", typeof(ITable));
            MainTerminal = (ITerminal)info.GetValue("MainTerminal", typeof(ITerminal));
            // Restores the list object that was written; its ITerminal entries are rebuilt as part
            // of the same object graph.
            StandbyTerminals = (IReadOnlyList<ITerminal>)info.GetValue("StandbyTerminals", typeof(IReadOnlyList<ITerminal>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Id is written alongside the properties so the private constructor can hand it to the
            // Entity base.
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
            // Each key written here has a matching GetValue in the private constructor; adding a
            // property needs both, under one unique name.
            info.AddValue("StandbyTerminals", StandbyTerminals);
        }

        #endregion

        /// <summary>
        /// Forwards the explicit IEntity.Id to the Id inherited from Entity, so both report the
        /// same Guid.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
