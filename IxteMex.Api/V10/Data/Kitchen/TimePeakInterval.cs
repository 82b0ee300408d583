/*
 * Describes one peak-load time window as a start and end TimeSpan plus the days of the week it
 * covers, with hand-written runtime serialization. GetObjectData writes Begin, End and DaysOfWeek
 * under those names, and the private constructor reads the same keys back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Kitchen
{
    [Serializable]
    internal sealed class TimePeakInterval : IxteMex.Api.Data.Kitchen.ITimePeakInterval, ISerializable
    {
        public TimePeakInterval()
        {
        }

        #region ITimePeakInterval Members

        // Begin of the period.
        public TimeSpan Begin { get; set; }

        // End of the period.
        public TimeSpan End { get; set; }

        /// <summary>
        /// Any ICollection of days can be assigned. That collection object is what gets serialized,
        /// so its runtime type must be serializable, and a null collection round-trips as null.
        /// </summary>
        public ICollection<DayOfWeek> DaysOfWeek { get; set; }

        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private TimePeakInterval(SerializationInfo info, StreamingContext context)
        {
            // Nothing here requires Begin to come before End, or either value to be under one day;
            // the values are kept as read.
            Begin = (TimeSpan)info.GetValue("Begin", typeof(TimeSpan));
            End = (TimeSpan)info.GetValue("End", typeof(TimeSpan));
            DaysOfWeek = (ICollection<DayOfWeek>)info.GetValue("DaysOfWeek", typeof(ICollection<DayOfWeek>));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any key is added.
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
