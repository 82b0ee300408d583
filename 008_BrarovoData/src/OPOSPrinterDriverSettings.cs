/*
 * Describes a printer driver by a printer name and three integer font widths, tagged for the data
 * framework by names from the nested Constants class. Store and Load dispatch to the
 * DeviceSettingsVisitor overload for this type, and CreateConfigPage dispatches to the matching
 * IConfigPageCreator overload. CreateDefaultSettings builds a ready instance tied to the printer
 * device type name.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.OPOSPrinterDriverSettingsClassName)]
    public class OPOSPrinterDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!
        protected OPOSPrinterDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// Font widths are stored as given, one per font index 0, 1 and 2, with no range checks.
        /// </summary>
        public OPOSPrinterDriverSettings(string javaDevice, string printerName, int font0Width, int font1Width, int font2Width)
            : base(javaDevice) 
        {
            this.printerName = printerName;
            this.font0Width = font0Width;
            this.font1Width = font1Width;
            this.font2Width = font2Width;
        }

        #endregion

        #region Properties

        [Field(Constants.PrinterNameFieldName)]                        
        public string PrinterName
        {
            get { return printerName;}
            set { printerName = value;}
        }

        [Field(Constants.Font0WidthFieldName)]           
        public int Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        [Field(Constants.Font1WidthFieldName)]           
        public int Font1Width
        {
            get { return font1Width; }
            set { font1Width = value; }
        }

        [Field(Constants.Font2WidthFieldName)]
        public int Font2Width
        {
            get { return font2Width; }
            set { font2Width = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Here this is typed OPOSPrinterDriverSettings, so visitor.Store binds to the overload for
        /// this class; Load does the same.
        /// </summary>
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        #endregion

        #region prev settings methods

        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            throw new NotImplementedException(); //this part is not implemented
        }

        #endregion

        #region config page methods

        /// <summary>
        /// Overload resolution on this picks the creator's OPOSPrinterDriverSettings overload, and
        /// its result is returned as the page's IValidator.
        /// </summary>
        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        

        private static class Constants
        {
            public const string OPOSPrinterDriverSettingsClassName = "OPOSPrinterDriverSettings";

            public const string PrinterNameFieldName = "PrinterName";
            public const string Font0WidthFieldName = "Font0Width";
            public const string Font1WidthFieldName = "Font1Width";
            public const string Font2WidthFieldName = "Font2Width";
        }

        #endregion

        #region fields

        private string printerName;
        private int font0Width;
        private int font1Width;
        private int font2Width;
        
        #endregion

        /// <summary>
        /// Produces settings for DeviceType.PRINTER_DEVICE with an empty printer name and fixed
        /// widths: Font0Width 19, Font1Width 24, Font2Width 48. The result is typed DeviceSettings,
        /// so callers that need the printer fields must cast it. Each call returns a new object.
        /// </summary>
        public static DeviceSettings CreateDefaultSettings()
        {
            return new OPOSPrinterDriverSettings(DeviceType.PRINTER_DEVICE.DeviceTypeName, string.Empty, 19, 24, 48);
        }
    }
}
