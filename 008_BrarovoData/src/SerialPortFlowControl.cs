/*
 * Models serial flow control as a closed set of two shared instances, compared by reference and
 * localized through a resource id built from each value's text. Parse maps stored text back to the
 * matching instance.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [DataClass(nameof(SerialPortFlowControl))]
    [EnumClass]
    public class SerialPortFlowControl : LocalizableName<SerialPortFlowControl>
    {
        public static readonly SerialPortFlowControl NONE     = new SerialPortFlowControl("NONE");
        public static readonly SerialPortFlowControl HARDWARE = new SerialPortFlowControl("HARDWARE");
        private readonly string __value;
        private readonly string __nameResId;
        private SerialPortFlowControl(string __value)
        {
            this.__value = __value;
            // For example, "HARDWARE" gives the resource id "SERIALPORTFLOWCONTROL_NAME_HARDWARE".
            __nameResId = "SERIALPORTFLOWCONTROL_NAME_" + __value;
        }

        public static SerialPortFlowControl Parse(string value)
        {
            // Matching is exact and case-sensitive, so "hardware" or null falls through the switch
            // and throws ArgumentException.
            switch (value)
            {
                case "NONE": return NONE;
                case "HARDWARE": return HARDWARE;
            }
            throw new ArgumentException("Undefined enum constant:" + value);
        }

        /// <summary>
        /// A new array is built on every read, so callers can change it without affecting the
        /// shared instances.
        /// </summary>
        public static SerialPortFlowControl[] VALUES => new[] { NONE, HARDWARE };
        public string _Value => __value;
        public override string NameResId => __nameResId;
    }
}
