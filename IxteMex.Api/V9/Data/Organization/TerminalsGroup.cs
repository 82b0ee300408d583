/*
 * Gathers a terminal group's settings: a name, a map from Guid to int, payment and printing flags,
 * a price category, a course limit, a service mode, a default table, and the main and standby
 * terminals. GetObjectData writes each setting under its own key, and the private constructor
 * reads the same keys back, passing the Id through the base-constructor call. Referenced objects
 * and collections are stored as nested values, so their runtime types must be serializable or
 * writing fails.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V9.Data.Organization
{
	[Serializable]
	sealed class TerminalsGroup : IxteMex.Api.Data.Entity, ITerminalsGroup, ISerializable
	{
		public TerminalsGroup(Guid id) : base(id)
		{
		}

		/// <summary>
		/// The map is stored whole, and the formatter writes and later returns the runtime
		/// dictionary type rather than the interface.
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

		public ITerminal MainTerminal { get; set; }

		/// <summary>
		/// Only this assembly assigns the list; outside callers can only read it.
		/// </summary>
		public IReadOnlyList<ITerminal> StandbyTerminals { get; internal set; }

		TerminalsGroup(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			FiscalSectionMap = (IReadOnlyDictionary<Guid, int>) info.GetValue("FiscalSectionMap", typeof (IReadOnlyDictionary<Guid, Int32>));
			Name = (string) info.GetValue("Name", typeof (String));
			ServicePrintOvaldeNexit = (bool) info.GetValue("ServicePrintOvaldeNexit", typeof (Boolean));
			AskCashierForMultiCashRegisterPayment = (bool) info.GetValue("AskCashierForMultiCashRegisterPayment", typeof (Boolean));
			PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof (IPriceCategory));
			MaxCourseNumber = (int) info.GetValue("MaxCourseNumber", typeof (Int32));
			// The enum comes back boxed as ServiceMode, and the cast unboxes it.
			ServiceMode = (ServiceMode) info.GetValue("ServiceMode", typeof (ServiceMode));
			IsTabMode = (bool) info.GetValue("IsTabMode", typeof (Boolean));
			DefaultTable = (ITable) info.GetValue("DefaultTable", typeof (ITable));
			MainTerminal = (ITerminal) info.GetValue("MainTerminal", typeof (ITerminal));
			StandbyTerminals = (IReadOnlyList<ITerminal>) info.GetValue("StandbyTerminals", typeof (IReadOnlyList<ITerminal>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// The Id is written with the other values so that the private constructor can pass it
			// to the base.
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

		Guid IEntity.Id { get { return this.Id; } }
	}
}
