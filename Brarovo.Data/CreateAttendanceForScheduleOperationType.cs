/*
 * Implements a closed set of three operation modes (NEVER, ALWAYS and QUESTION) as singleton
 * instances rather than a C# enum, so each one carries a localisation resource id. The private
 * constructor is the only way to create an instance. Because of that, a Parse result can be
 * compared by reference with the static fields. Parse and VALUES are written out by hand and must
 * both be extended whenever a constant is added.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Типы операций при создании посещений по графику
    /// </summary>
    [DataClass("CreateAttendanceForScheduleOperationType")]
    [EnumClass]
    public class CreateAttendanceForScheduleOperationType : LocalizableName<CreateAttendanceForScheduleOperationType>
    {
        public readonly static CreateAttendanceForScheduleOperationType NEVER = new CreateAttendanceForScheduleOperationType( "NEVER" );
        public readonly static CreateAttendanceForScheduleOperationType ALWAYS = new CreateAttendanceForScheduleOperationType( "ALWAYS" );
        public readonly static CreateAttendanceForScheduleOperationType QUESTION = new CreateAttendanceForScheduleOperationType( "QUESTION" );

        /// <summary>
        /// The exact key string, used both by Parse and to build the resource id.
        /// </summary>
        private readonly String __value;
        private readonly String __nameResId;
        private CreateAttendanceForScheduleOperationType( String __value )
        {
            this.__value = __value;
            // For example, "ALWAYS" gives "CREATEATTENDANCEFORSCHEDULEOPERATIONTYPE_NAME_ALWAYS".
            this.__nameResId = "CREATEATTENDANCEFORSCHEDULEOPERATIONTYPE_NAME_" + __value;
        }

        public String _Value
        {
            get
            {
                return __value;
            }
        }
        public override String NameResId
        {
            get
            {
                return __nameResId;
            }
        }

        /// <summary>
        /// Разбор строкового представления.
        /// Если не удалось разобрать, метод бросает ArgumentException
        /// </summary>
        public static CreateAttendanceForScheduleOperationType Parse( String value )
        {
            // Matching is exact and case-sensitive. "always" falls to the default branch, and so
            // does a null value, whose exception message then ends right after the colon.
            switch( value )
            {
                case "NEVER" :
                    return NEVER;
                case "ALWAYS" :
                    return ALWAYS;
                case "QUESTION" :
                    return QUESTION;
                default :
                    throw new ArgumentException( "Undefined enum constant:" + value );
            }
        }

        /// <summary>
        /// Список всех определенных констант
        /// </summary>
        public static CreateAttendanceForScheduleOperationType[] VALUES
        {
            get
            {
                // Builds a new array on each call, so a caller can modify the result without
                // affecting the constants.
                return new CreateAttendanceForScheduleOperationType[] {
					NEVER,
					ALWAYS,
					QUESTION
				};
            }
        }
    }
}
