/*
 * Describes a group of terminals as an Entity: its name, printing and payment flags, price
 * category, course limit, service and tab modes, default table, a main terminal with standby
 * terminals, and a map used for fiscal sections. Serialization writes the Id and eleven properties
 * by key, and the private constructor rebuilds the Id through the base and the rest from the same
 * keys. Terminals, table and price category are interface-typed, so the concrete objects assigned
 * are what get written.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class TerminalsGroup : Entity, ITerminalsGroup, ISerializable
    {
        #region Public properties

	    /// <summary>
	    /// Keyed by Guid with int values; written as a single object and restored behind the
	    /// read-only interface.
	    /// </summary>
	    public IReadOnlyDictionary<Guid, int> FiscalSectionMap { get; set; }

        public string Name { get; set; }

        public bool ServicePrintOvaldeNexit { get; set; }

        public bool AskCashierForMultiCashRegisterPayment { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        /// <summary>
        /// Plain int with no range check here; zero or a negative number is stored and restored as
        /// is.
        /// </summary>
        public int MaxCourseNumber { get; set; }

        public ServiceMode ServiceMode { get; set; }

        public bool IsTabMode { get; set; }

        public ITable DefaultTable { get; set; }

        public ITerminal MainTerminal { get; set; }

        /// <summary>
        /// The setter is internal, so only this assembly can assign the standby list; the
        /// deserialization constructor does so directly.
        /// </summary>
        public IReadOnlyList<ITerminal> StandbyTerminals { get; internal set; }

        #endregion

        #region Constructors

        public TerminalsGroup(Guid id) : base(id)
        {}

        #endregion


        #region ISerializable implementation

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id goes first only by convention; the reader fetches it by key in the base
            // initializer.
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

        private TerminalsGroup(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
	        FiscalSectionMap = (IReadOnlyDictionary<Guid, int>) info.GetValue("FiscalSectionMap", typeof(IReadOnlyDictionary<Guid, int>));
            Name = (string)info.GetValue("Name", typeof(string));
            ServicePrintOvaldeNexit = (bool)info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            AskCashierForMultiCashRegisterPayment = (bool)info.GetValue("AskCashierForMultiCashRegisterPayment", typeof(bool));
	        PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof(IPriceCategory));
            MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
            ServiceMode = (ServiceMode)info.GetValue("ServiceMode", typeof(ServiceMode));
            IsTabMode = (bool)info.GetValue("IsTabMode", typeof(bool));
            DefaultTable = (ITable)info.GetValue("DefaultTable", typeof(ITable));
            MainTerminal = (ITerminal)info.GetValue("MainTerminal", typeof(ITerminal));
            // The list comes back as whatever list type was written; callers see it only through
            // IReadOnlyList.
            StandbyTerminals = (IReadOnlyList<ITerminal>)info.GetValue("StandbyTerminals", typeof(IReadOnlyList<ITerminal>));
        }

        #endregion
    }
}
