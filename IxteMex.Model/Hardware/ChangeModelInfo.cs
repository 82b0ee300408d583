/*
 * Holds a pair of device entries, the one being replaced and the one replacing it, which the
 * constructor sets once and the IChangeModelInfo interface exposes read-only.
 */
using Brarovo.Data;
using Brarovo.Data.Printing;
using Brarovo.Framework.Common.Plugins.Annotations;
using IxteMex.Common.Syntax;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using System.Diagnostics.CodeAnalysis;

namespace IxteMex.Model.Hardware
{
    public class ChangeModelInfo : IChangeModelInfo
    {
        public Common.Ui.MvcFramework.ModelInterfaces.Hardware.DeviceItem OldDeviceItem { get; }

        public Common.Ui.MvcFramework.ModelInterfaces.Hardware.DeviceItem NewDeviceItem { get; }


        /// <summary>
        /// Neither argument is checked, so either property may hold null.
        /// </summary>
        public ChangeModelInfo(Common.Ui.MvcFramework.ModelInterfaces.Hardware.DeviceItem oldDeviceItem,
            Common.Ui.MvcFramework.ModelInterfaces.Hardware.DeviceItem newDeviceItem)
        {
            OldDeviceItem = oldDeviceItem;
            NewDeviceItem = newDeviceItem;
        }
    }
}
