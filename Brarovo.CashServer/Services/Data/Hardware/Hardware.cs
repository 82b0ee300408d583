/*
 * Holds device data for display. CodePageListInfo is a change-notifying model of one code page and
 * its charset command; HardwareInfo and HardwareListInfo only store device details.
 * CodePageListInfo keeps its derived properties in step: setting CodePage refreshes
 * CodePageNumber, and setting CharsetCommand recomputes the enabled and valid flags through
 * UpdateCodePageControls. Setters raise PropertyChanged only when a value actually changes. Both
 * constructors subscribe the given handler last, so it receives no events while the initial values
 * are set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Text;

namespace Brarovo.CashServer.Services.Data.Hardware
{
    public class CodePageListInfo : ICodePageListInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds from an encoding entry. Auto mode is switched on first so
        /// UpdateCodePageProperties takes the charset command from the driver's default for that
        /// code page, which means driver must be non-null here.
        /// </summary>
        public CodePageListInfo(IByteStreamDriver driver, EncodingMetadataLookup encodingMetadataLookup,
            PropertyChangedEventHandler handler)
        {
            IsAutoCharsetCommand = true;
            UpdateCodePageProperties(driver, encodingMetadataLookup);
            UpdateCodePageControls();

            if (handler != null)
                PropertyChanged += handler;
        }

        /// <summary>
        /// Builds from a saved mapping. Auto mode is on only when the saved command equals the
        /// driver's default for the code page. With a null driver that default is an empty string,
        /// so only an empty saved command counts as automatic.
        /// </summary>
        public CodePageListInfo(IByteStreamDriver driver, CodePageCommandMapping mapping,
            PropertyChangedEventHandler handler)
        {
            CodePage = mapping.CodePage;

            // исключение маловероятно при возможности выбора
            var selectedEncoding = EncodingMetadataLookup.GetSupportedEncodings().FirstOrDefault(item => item.CodePageId == CodePage);
            // When the code page is not among the supported encodings, CodePageName stays null.
            if (selectedEncoding != null)
                CodePageName = selectedEncoding.NameInCurrentCodePage;

            var codePageCommand = driver?.GetDefaultCharsetCommand(CodePage) ?? string.Empty;
            IsAutoCharsetCommand = string.Equals(mapping.Command, codePageCommand);
            CharsetCommand = mapping.Command;
            // Needed even though the CharsetCommand setter also calls it. When mapping.Command is
            // null the setter returns early, and the enabled and valid flags would otherwise stay
            // at their false defaults.
            UpdateCodePageControls();

            if (handler != null)
                PropertyChanged += handler;
        }

        [NotNull]
        public string CodePage
        {
            get { return codePage; }
            set
            {
                if (value == codePage)
                    return;

                codePage = value;
                OnPropertyChanged("CodePage");

                // Runs on every real change and raises a second notification, for CodePageNumber,
                // after the one for CodePage.
                CodePageNumber = string.Format(Brarovo.Data.Properties.Resources.CodePageNumberFormat, CodePage);
            }
        }

        public string CodePageName
        {
            get { return codePageName; }
            set
            {
                if (value == codePageName)
                    return;
                codePageName = value;
                OnPropertyChanged("CodePageName");
            }
        }

        public string CodePageNumber
        {
            get { return codePageNumber; }
            set
            {
                if (value == codePageNumber)
                    return;
                codePageNumber = value;
                OnPropertyChanged("CodePageNumber");
            }
        }

        /// <summary>
        /// Changing this flag alone does not refresh IsCharsetCommandEnabled;
        /// UpdateCodePageControls has to be called afterwards, as both constructors do.
        /// </summary>
        public bool IsAutoCharsetCommand
        {
            get { return isAutoCharsetCommand; }
            set
            {
                if (value == isAutoCharsetCommand)
                    return;

                isAutoCharsetCommand = value;
                OnPropertyChanged("IsAutoCharsetCommand");
            }
        }

        [CanBeNull]
        public string CharsetCommand
        {
            get { return charsetCommand; }
            set
            {
                if (value == charsetCommand)
                    return;

                charsetCommand = value;
                OnPropertyChanged("CharsetCommand");
                UpdateCodePageControls();
            }
        }

        public bool IsCharsetCommandEnabled
        {
            get { return isCharsetCommandEnabled; }
            set
            {
                if (value == isCharsetCommandEnabled)
                    return;
                isCharsetCommandEnabled = value;
                OnPropertyChanged("IsCharsetCommandEnabled");
            }
        }

        public bool IsCharsetCommandValid
        {
            get { return isCharsetCommandValid; }
            set
            {
                if (value == isCharsetCommandValid)
                    return;
                isCharsetCommandValid = value;
                OnPropertyChanged("IsCharsetCommandValid");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null lookup keeps the current code page. In auto mode the command is reset to the
        /// driver default for the current code page, so driver must be non-null then; in manual
        /// mode the command is left as it is.
        /// </summary>
        public void UpdateCodePageProperties(IByteStreamDriver driver, EncodingMetadataLookup encodingMetadataLookup)
        {
            if (encodingMetadataLookup != null)
            {
                CodePage = encodingMetadataLookup.CodePageId;
                CodePageName = encodingMetadataLookup.NameInCurrentCodePage;
            }

            if (IsAutoCharsetCommand)
                CharsetCommand = driver.GetDefaultCharsetCommand(CodePage);
        }

        /// <summary>
        /// Editing is enabled only in manual mode. A null or empty command counts as valid;
        /// anything else must convert as a hex string.
        /// </summary>
        public void UpdateCodePageControls()
        {
            IsCharsetCommandEnabled = !IsAutoCharsetCommand;
            byte[] _;
            IsCharsetCommandValid = string.IsNullOrEmpty(CharsetCommand) ||
                                    HexStringHelper.TryConvertHexStringToByteArray(CharsetCommand, out _);
        }

        /// <summary>
        /// The setters pass property names explicitly, so the CallerMemberName default is not used
        /// by them.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Fields

        private string codePage;
        private string codePageName;
        private string codePageNumber;
        private bool isAutoCharsetCommand;
        private bool isCharsetCommandEnabled;
        private bool isCharsetCommandValid;
        private string charsetCommand;

        #endregion
    }

    public sealed class HardwareInfo : IHardwareInfo
    {
        /// <summary>
        /// device is required; the other values are stored as given.
        /// </summary>
        public HardwareInfo(HardwareType type, DriverType driverType, AgentDevice device, bool isNewDevice)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            Type = type;
            Device = device;
            DriverType = driverType;
            IsNewDevice = isNewDevice;
        }

        public HardwareType Type { get; }

        public AgentDevice Device { get; }

        public DriverType DriverType { get; }

        public bool IsNewDevice { get; }
    }

    public sealed class HardwareListInfo : IHardwareListInfo
    {
        /// <summary>
        /// name and model must be non-null; driver and agentSettings are not checked.
        /// </summary>
        public HardwareListInfo(Guid id, AgentDriver driver, DeviceSettings agentSettings, string name, HardwareType type, string model, DriverType driverType, bool isRunning)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            Id = id;
            Driver = driver;
            AgentSettings = agentSettings;
            Name = name;
            Type = type;
            Model = model;
            DriverType = driverType;
            IsRunning = isRunning;
        }
        
        public Guid Id { get; }

        public AgentDriver Driver { get; }

        public DeviceSettings AgentSettings { get; }

        public string Name { get; }

        public HardwareType Type { get; }

        public DriverType DriverType { get; }

        public string Model { get; }

        public bool IsRunning { get; }
    }
}
