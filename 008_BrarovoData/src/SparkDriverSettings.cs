/*
 * Holds the connection and printing settings for one kind of device driver, kept as a data class
 * derived from DeviceSettings. Store and Load pass this instance to the visitor overload for
 * SparkDriverSettings, so the visitor decides how each field is saved or read back.
 * FillPreviousSettings copies port and baud rate into a PreviousDeviceSettings object.
 * CreateConfigPage passes this instance and that object to the page creator and returns the
 * validator it builds. Nullable annotations are off for this file, so the string fields can hold
 * null without warnings.
 */
#nullable disable

using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SparkDriverSettings")]
    public class SparkDriverSettings : DeviceSettings
    {
        private int portNumber;
        private int baudRate;
        private int cashNumber;
        private string accessKey;

        /// <summary>
        /// Starts at 35 in every constructor, because neither constructor assigns it; only the
        /// Font0Width setter changes it.
        /// </summary>
        [HasDefaultValue]
        private int font0Width = 35;

        private RestaurantPrintOption restaurantPrintOption;

        private string prepayRegisterId;

        /// <summary>
        /// Leaves every field at its language default except font0Width, which the initializer has
        /// already set to 35.
        /// </summary>
        protected SparkDriverSettings()
        {
        }

        /// <summary>
        /// javaDevice goes to the DeviceSettings base; every other argument is stored as given,
        /// with no range or null checks.
        /// </summary>
        public SparkDriverSettings(
            string javaDevice,
            int portNumber,
            int baudRate,
            int cashNumber,
            string accessKey,
            RestaurantPrintOption restaurantPrintOption,
            string prepayRegisterId)
            : base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.cashNumber = cashNumber;
            this.accessKey = accessKey;
            this.restaurantPrintOption = restaurantPrintOption;
            this.prepayRegisterId = prepayRegisterId;
        }

        public int PortNumber
        {
            get => portNumber;
            set => portNumber = value;
        }

        public int BaudRate
        {
            get => baudRate;
            set => baudRate = value;
        }

        public int CashNumber
        {
            get => cashNumber;
            set => cashNumber = value;
        }

        public string AccessKey
        {
            get => accessKey;
            set => accessKey = value;
        }

        public int Font0Width
        {
            get => font0Width;
            set => font0Width = value;
        }

        public RestaurantPrintOption RestaurantPrintOption
        {
            get => restaurantPrintOption;
            set => restaurantPrintOption = value;
        }

        public string PrepayRegisterId
        {
            get => prepayRegisterId;
            set => prepayRegisterId = value;
        }

        /// <summary>
        /// Overload resolution on visitor.Store picks the SparkDriverSettings overload at compile
        /// time, so each subclass needs this same one-line override.
        /// </summary>
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Only port number and baud rate are carried over; cash number, access key, font width,
        /// print option and register id are not.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
            previousDeviceSettings.BaudRate = BaudRate;
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator, PreviousDeviceSettings previousDeviceSettings)
        {
            return  configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
