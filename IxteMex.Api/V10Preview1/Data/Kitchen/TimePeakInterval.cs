/*
 * Describes one peak window as a Begin and an End TimeSpan plus a collection of weekdays. It
 * serializes these three values by hand under the keys Begin, End and DaysOfWeek.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Data.Kitchen {
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class TimePeakInterval : ITimePeakInterval, ISerializable {
		public TimePeakInterval() {
		}

		public TimeSpan Begin { get; set; }

		public TimeSpan End { get; set; }

		public ICollection<DayOfWeek> DaysOfWeek { get; set; }

		#region ISerializable

		private TimePeakInterval(SerializationInfo info, StreamingContext context) {
			Begin = (TimeSpan) info.GetValue("Begin", typeof(TimeSpan));
			End = (TimeSpan) info.GetValue("End", typeof(TimeSpan));
			// DaysOfWeek is written as whatever collection object was assigned, so it comes back
			// as that same concrete type, or null if none was set. Duplicate days are kept if that
			// collection allows them.
			DaysOfWeek = (ICollection<DayOfWeek>) info.GetValue("DaysOfWeek", typeof(ICollection<DayOfWeek>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Begin", Begin);
			info.AddValue("End", End);
			info.AddValue("DaysOfWeek", DaysOfWeek);
		}

		#endregion
	}
}
