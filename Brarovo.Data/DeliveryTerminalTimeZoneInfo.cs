/*
 * Describes a terminal's time zone as received from the server: a tz id, a Windows id, and two
 * time checks labelled current and future, all filled through setters after the public
 * parameterless constructor.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о timezone терминала с сервера.
    /// </summary>
    [DataClass("DeliveryTerminalTimeZoneInfo")]
    public class DeliveryTerminalTimeZoneInfo
    {
        private string tzId;
        private string windowsId;
        /// <summary>
        /// Current and future are separate instances of the same check type, and either may stay
        /// null.
        /// </summary>
        private DeliveryTerminalTimeZoneCheckInfo current;
        private DeliveryTerminalTimeZoneCheckInfo future;

        public string TzId
        {
            get { return tzId; }
            set { tzId = value; }
        }

        public string WindowsId
        {
            get { return windowsId; }
            set { windowsId = value; }
        }

        public DeliveryTerminalTimeZoneCheckInfo Current
        {
            get { return current; }
            set { current = value; }
        }

        public DeliveryTerminalTimeZoneCheckInfo Future
        {
            get { return future; }
            set { future = value; }
        }

        public DeliveryTerminalTimeZoneInfo() { }
    }
}
