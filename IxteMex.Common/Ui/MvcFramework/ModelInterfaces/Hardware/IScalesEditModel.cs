/*
 * Editor contract for a scale device, together with IScaleItem, which describes one entry of the
 * driver list, and the ScalesType port enum. IScalesEditModel pairs a selected ScaleDriver with
 * the DriversMap list of IScaleItem and a PriceFormat string with PriceFormatMap. It holds serial,
 * TCP and UDP connection values beside settable Visible flags.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.Generic;
    using Data = Brarovo.Data;

    public interface IScaleItem
    {
        string Name { get; }

        int Index { get; }

        bool SupportsTcp { get; }
    }

    public interface IScalesEditModel : IDisposable, IDeviceItemModel
    {
        string Name { get; set; }

        bool ToggleTypeEnabled { get; }

        bool Autorun { get; set; }

        ScalesType PortType { get; set; }

        Data.ScaleDevice Device { get; set; }

        string ScaleName { get; set; }

        int PortNumber { get; set; }

        int TimeStable { get; set; }

        int DescriptionWidth { get; set; }

        int PortTimeout { get; set; }

        string PriceFormat { get; set; }

        string Address { get; set; }

        /// <summary>
        /// One TCP and two UDP port numbers, each with its own validity flag and Visible flag.
        /// </summary>
        int RemoteTcpPort { get; set; }

        int LocalUdpPort { get; set; }

        int RemoteUdpPort { get; set; }

        string Password { get; set; }

        int BaudRate { get; set; }

        Data.Terminal Terminal { get; set; }

        IList<IScaleItem> DriversMap { get; set; }

        IList<string> PriceFormatMap { get; set; }

        IScaleItem ScaleDriver { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        bool AddressVisible { get; set; }

        bool BaudVisible { get; set; }

        bool PortNumberVisible { get; set; }

        bool RemoteTcpVisible { get; set; }

        bool RemoteUpdVisible { get; set; }

        bool LocalUpdVisible { get; set; }

        bool TimeStableVisible { get; set; }

        bool DescriptionWidthVisible { get; set; }

        bool PortTimeoutVisible { get; set; }

        bool PasswordVisible { get; set; }

        bool DriverTypeVisible { get; set; }

        /// <summary>
        /// Ten read-only validity flags; BaudRate, Password, PriceFormat and ScaleName have none of
        /// their own, and IsValidInput stands beside the nine specific checks.
        /// </summary>
        bool IsValidName { get; }

        bool IsValidPortNumber { get; }

        bool IsValidLocalUdpPort { get; }

        bool IsValidRemoteUdpPort { get; }

        bool IsValidRemoteTcpPort { get; }

        bool IsValidPortTimeout { get; }

        bool IsValidTimeStable { get; }

        bool IsValidDescriptionWidth { get; }

        bool IsValidAddress { get; }

        bool IsValidInput { get; }

        void Save();
    }

    /// <summary>
    /// Com is 0 and the default; the scale model holds this type in PortType.
    /// </summary>
    public enum ScalesType
    {
        Com,

        Tcpip
    }
}
