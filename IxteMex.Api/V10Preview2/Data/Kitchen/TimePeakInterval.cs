/*
 * Describes a recurring window as a Begin and an End TimeSpan plus a collection of DayOfWeek
 * values, and round-trips them through ISerializable under the keys "Begin", "End" and
 * "DaysOfWeek".
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview2.Data.Kitchen
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Временной интервал, в котором действующий режим повышенной нагрузки на кухню
    /// </summary>
    [Serializable]
    sealed class TimePeakInterval : ITimePeakInterval, ISerializable
    {
        /// <inheritdoc />
        public TimePeakInterval()
        {
        }

        /// <inheritdoc />
        public TimeSpan Begin { get; set; }

        /// <inheritdoc />
        public TimeSpan End { get; set; }

        /// <inheritdoc />
        public ICollection<DayOfWeek> DaysOfWeek { get; set; }

        #region Сериализация и десериализация

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Begin", Begin);
            info.AddValue("End", End);
            // DaysOfWeek is saved as the collection object itself, so its concrete type must be
            // serializable; null stays null, and duplicate days are kept if the collection allows
            // them.
            info.AddValue("DaysOfWeek", DaysOfWeek);
        }

        TimePeakInterval(SerializationInfo info, StreamingContext context)
        {
            // Begin and End are restored as given, and nothing here requires Begin to precede End,
            // so a window from 22:00 to 02:00 comes back unchanged.
            Begin = (TimeSpan)info.GetValue("Begin", typeof(TimeSpan));
            End = (TimeSpan)info.GetValue("End", typeof(TimeSpan));
            DaysOfWeek = (ICollection<DayOfWeek>)info.GetValue("DaysOfWeek", typeof(ICollection<DayOfWeek>));
        }

        #endregion
    }
}
