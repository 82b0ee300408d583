/*
 * Models a closed set of three connection kinds as a class with fixed static instances instead of
 * a C# enum. Parse maps text back to one of those instances and VALUES lists them. The private
 * constructor keeps callers from creating any further instances.
 */
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
    [DataClass("ConnectionInterface")]
    [EnumClass]
    public class ConnectionInterface
    {
        private readonly string name;
        private readonly string _value;

        public static readonly ConnectionInterface COM =
            new ConnectionInterface("COM", "COM");

        public static readonly ConnectionInterface ETHERNET =
            new ConnectionInterface("ETHERNET", "ETHERNET");

        public static readonly ConnectionInterface USB =
            new ConnectionInterface("USB", "USB");

        /// <summary>
        /// Each constant passes the same text for both arguments, so _Value, Name and ToString all
        /// yield the same string, e.g. "USB".
        /// </summary>
        private ConnectionInterface(string _value, string name)
        {
            this._value = _value;
            this.name = name;
        }

        public static ConnectionInterface Parse(string value)
        {
            // Matching is exact and case-sensitive: "usb", an empty string or null reaches default
            // and throws ArgumentException.
            switch (value)
            {
                case "COM":
                    return COM;
                case "ETHERNET":
                    return ETHERNET;
                case "USB":
                    return USB;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static ConnectionInterface[] VALUES {
            get {
                // A fresh array is built on each call, so a caller can change it without affecting
                // other callers.
                return new[] {
                    COM,
                    ETHERNET,
                    USB
                };
            }
        }

        public string _Value {
            get {
                return this._value;
            }
        }

        public override string ToString()
        {
            return this._value;
        }

        public string Name {
            get {
                return name;
            }
        }
    }
}
