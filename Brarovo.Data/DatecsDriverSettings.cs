using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The serial port a Datecs fiscal register is connected to, as the other serial registers' settings
    /// (Pirit, Posnet thermal) hold it.
    /// </summary>
    [DataClass("DatecsDriverSettings")]
    public class DatecsDriverSettings : DeviceSettings
    {
        private int portNumber;

        private int baudRate;

        protected DatecsDriverSettings()
        {
        }

        public DatecsDriverSettings(string javaDevice, int portNumber, int baudRate) : base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
        }

        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }
    }
}
