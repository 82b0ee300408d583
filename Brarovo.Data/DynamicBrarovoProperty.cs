/*
 * Persisted root entity holding a named property whose string values depend on time. dailyValues
 * maps a local time interval to a value, and weekDaysValues nests such a map under each WeekDays
 * key. Both maps stay null until assigned.
 */
namespace Brarovo.Data
{
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

	[RootEntityAttribute]
	[DataClassAttribute("DynamicBrarovoProperty")]
	public class DynamicBrarovoProperty : PersistedEntity
	{
		#region Serialized Data Members
		private System.String propertyName;
		/// <summary>
		/// Lookup goes two levels deep: first a WeekDays key, then a LocalTimeInterval key, which
		/// yields the string value.
		/// </summary>
		private System.Collections.Generic.Dictionary<WeekDays, System.Collections.Generic.Dictionary<LocalTimeInterval, System.String>> weekDaysValues;
		private System.Collections.Generic.Dictionary<LocalTimeInterval, System.String> dailyValues;
		#endregion Serialized Data Members

		/// <summary>
		/// Unlike the other two constructors, this one passes no id to PersistedEntity.
		/// </summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public DynamicBrarovoProperty()
		{
		}
		
		public DynamicBrarovoProperty(Guid id, string propertyName) : base(id)
		{
			this.propertyName = propertyName;
		}
		
		public DynamicBrarovoProperty(Guid id) : base(id)
		{
		}

		public string PropertyName
		{
			get { return propertyName; }
			set { propertyName = value; }
		}

		public System.Collections.Generic.Dictionary<WeekDays, System.Collections.Generic.Dictionary<LocalTimeInterval, System.String>> WeekDaysValues
		{
			get { return weekDaysValues; }
			set { weekDaysValues = value; }
		}

		public System.Collections.Generic.Dictionary<LocalTimeInterval, System.String> DailyValues
		{
			get { return dailyValues; }
			set { dailyValues = value; }
		}

	}
}
