/*
 * Describes a recurring time window by its begin and end times of day and the weekdays it applies
 * to. All three values round-trip through ISerializable by key, so RestaurantKitchenSettings can
 * store these intervals inside its list.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Data.Kitchen
{
    [Serializable]
    sealed class TimePeakInterval : ITimePeakInterval, ISerializable
    {
        public TimePeakInterval() { }

        public TimeSpan Begin { get; set; }

        public TimeSpan End { get; set; }

        /// <summary>
        /// DaysOfWeek is a settable ICollection, so its contents can be changed in place after
        /// deserialization; a null collection round-trips as null.
        /// </summary>
        public ICollection<DayOfWeek> DaysOfWeek { get; set; }

        /// <summary>
        /// The formatter calls this. Begin and End are value types, so their keys must be present
        /// or GetValue throws.
        /// </summary>
        TimePeakInterval(SerializationInfo info, StreamingContext context)
        {
            Begin = (TimeSpan)info.GetValue("Begin", typeof(TimeSpan));
            End = (TimeSpan)info.GetValue("End", typeof(TimeSpan));
            DaysOfWeek = (ICollection<DayOfWeek>)info.GetValue("DaysOfWeek", typeof(ICollection<DayOfWeek>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Begin", Begin);
            info.AddValue("End", End);
            info.AddValue("DaysOfWeek", DaysOfWeek);
        }
    }
}
