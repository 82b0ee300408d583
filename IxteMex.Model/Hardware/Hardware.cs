/*
 * Adapts hardware settings between the data layer's enums and the UI model's enums, and provides
 * two small model types for the hardware screens. The search model wraps one encoding-metadata
 * match and supplies its display texts. The extension methods translate connection, print and
 * close-encashment values one to one, and throw for anything they do not map. The holder pairs a
 * display name with a printing device and raises change notifications when that name changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Brarovo.Data;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Common.Text;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data;
using RestaurantPrintOption = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.RestaurantPrintOption;
using CashRegisterCloseEncashmentSetup = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.CashRegisterCloseEncashmentSetup;

namespace IxteMex.Model.Hardware
{
    /// <summary>
    /// Presents one matched encoding entry: its name in the current code page is the display text
    /// and its code page number is the secondary text.
    /// </summary>
    public sealed class EncodingInfoSearchModel : StringSearchModel<EncodingMetadataLookup>
    {
        #region construction
        
        public EncodingInfoSearchModel(SearchMatches<EncodingMetadataLookup> matches) : base(matches)
        {
        }

        #endregion

        #region overriden

        public override string SearchDisplayName
        {
            get { return Matches.Object.NameInCurrentCodePage; }
        }

        public override string AdditionalInfo
        {
            get
            {
                // The localized format receives CodePageId as its only argument, so an id of 1252
                // appears wherever that format places it.
                return string.Format(AdditionalOperationsLocalResources.CodePageNumberFormat, Matches.Object.CodePageId);
            }
        }

        public override string AdditionalBottomInfo
        {
            get
            {
                // Null means no bottom line is shown for encoding entries.
                return null;
            }
        }

        public override bool IsHighlighted
        {
            get
            {
                // Encoding entries are never highlighted, whatever the match.
                return false;
            }
        }

        #endregion
    }

    #region Extensions

    public static class HardwareExtensions
    {
        /// <summary>
        /// COM maps to Com and ETHERNET to Tcpip. Any other value throws NotSupportedException, so
        /// callers must pass only these two.
        /// </summary>
        public static CashRegisterPortType ToPortType(this ConnectionInterface source)
        {
            if (source == ConnectionInterface.COM)
            {
                return CashRegisterPortType.Com;
            }

            if (source == ConnectionInterface.ETHERNET)
            {
                return CashRegisterPortType.Tcpip;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// The NONE, TAPE and TAPE_AND_CR values map to their UI counterparts. Any other value
        /// throws, so a new data-layer value needs a branch here.
        /// </summary>
        public static RestaurantPrintOption ConvertTo(this Brarovo.Data.RestaurantPrintOption source)
        {
            if (source == Brarovo.Data.RestaurantPrintOption.NONE)
            {
                return RestaurantPrintOption.None;
            }

            if (source == Brarovo.Data.RestaurantPrintOption.TAPE)
            {
                return RestaurantPrintOption.Tape;
            }

            if (source == Brarovo.Data.RestaurantPrintOption.TAPE_AND_CR)
            {
                return RestaurantPrintOption.TapeAndCr;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Inverse of ToPortType: Com maps back to COM and Tcpip back to ETHERNET.
        /// </summary>
        public static ConnectionInterface ToConnectionInterface(this CashRegisterPortType source)
        {
            if (source == CashRegisterPortType.Com)
            {
                return ConnectionInterface.COM;
            }

            if (source == CashRegisterPortType.Tcpip)
            {
                return ConnectionInterface.ETHERNET;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// This method and the overload below form a round trip over three values. A value added to
        /// either enum must be handled in both, or the conversion throws NotSupportedException.
        /// </summary>
        public static CashRegisterCloseEncashmentSetup ConvertTo(this Brarovo.Data.CashRegisterCloseEncashmentSetup source)
        {
            if (source == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
            {
                return CashRegisterCloseEncashmentSetup.AutoAndPayIn;
            }

            if (source == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN)
            {
                return CashRegisterCloseEncashmentSetup.FullAndPayIn;
            }

            if (source == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL)
            {
                return CashRegisterCloseEncashmentSetup.Partial;
            }

            throw new NotSupportedException();
        }

        public static Brarovo.Data.CashRegisterCloseEncashmentSetup ConvertTo(this CashRegisterCloseEncashmentSetup source)
        {
            if (source == CashRegisterCloseEncashmentSetup.AutoAndPayIn)
            {
                return Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN;
            }

            if (source == CashRegisterCloseEncashmentSetup.FullAndPayIn)
            {
                return Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN;
            }

            if (source == CashRegisterCloseEncashmentSetup.Partial)
            {
                return Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL;
            }

            throw new NotSupportedException();
        }
    }
    #endregion

    /// <summary>
    /// Gives a list or selector a name for a printing device, marking deleted devices in that name.
    /// </summary>
    public sealed class PrintingDeviceHolder : INotifyPropertyChanged, IPrintingDeviceHolder
    {
        private string name;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        public IPrintingDevice Device { get; set; }

        public PrintingDeviceHolder(string name, IPrintingDevice device)
        {
            Name = name;

            // For a deleted device, Name is overwritten with the localized format applied to the
            // original name. A null device keeps the name as given.
            if (device != null && device.Deleted)
                Name = string.Format(AgentLocalResources.DeviceNameDeletedFormat, name);

            Device = device;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips notification when no handler is subscribed, as is
            // the case during construction.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
