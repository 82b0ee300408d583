/*
 * Holds a terminal group's settings (name, printing and payment flags, price category, course
 * limit, tab mode, default table and main terminal) on top of an Entity Id. GetObjectData writes
 * the Id and the eight properties by key. The private constructor reads the Id in its base call
 * and the rest in its body, using the same keys.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	[Serializable]
	internal sealed class TerminalsGroup : IxteMex.Api.Data.Entity, ITerminalsGroup, ISerializable
	{
		public TerminalsGroup(Guid id) : base(id)
		{
		}

		[NotNull]
		public string Name { get; set; }

		[UsedImplicitly]
		public bool ServicePrintOvaldeNexit { get; set; }

		[UsedImplicitly]
		public bool AskCashierForMultiCashRegisterPayment { get; set; }

		/// <summary>
		/// PriceCategory, DefaultTable and MainTerminal are stored as whole objects inside the
		/// group's stream, so their runtime types must be serializable, and they are rebuilt when
		/// the group is loaded.
		/// </summary>
		[NotNull]
		public IPriceCategory PriceCategory { get; set; }

		/// <summary>
		/// Stored as a plain int with no bound applied here, so any value written, including zero
		/// or a negative number, is read back as is.
		/// </summary>
		[UsedImplicitly]
		public int MaxCourseNumber { get; set; }

		[UsedImplicitly]
		public bool IsTabMode { get; set; }

		[NotNull]
		public ITable DefaultTable { get; set; }

		[NotNull]
		public ITerminal MainTerminal { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("ServicePrintOvaldeNexit", ServicePrintOvaldeNexit);
			info.AddValue("AskCashierForMultiCashRegisterPayment", AskCashierForMultiCashRegisterPayment);
			info.AddValue("PriceCategory", PriceCategory);
			info.AddValue("MaxCourseNumber", MaxCourseNumber);
			info.AddValue("IsTabMode", IsTabMode);
			info.AddValue("DefaultTable", DefaultTable);
			info.AddValue("MainTerminal", MainTerminal);
		}

		private TerminalsGroup(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			ServicePrintOvaldeNexit = (bool)info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
			AskCashierForMultiCashRegisterPayment = (bool)info.GetValue("AskCashierForMultiCashRegisterPayment", typeof(bool));
			PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
			MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
			IsTabMode = (bool)info.GetValue("IsTabMode", typeof(bool));
			DefaultTable = (ITable)info.GetValue("DefaultTable", typeof(ITable));
			MainTerminal = (ITerminal)info.GetValue("MainTerminal", typeof(ITerminal));
		}
	}
}
