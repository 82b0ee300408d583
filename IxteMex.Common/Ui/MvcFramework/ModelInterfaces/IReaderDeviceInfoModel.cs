/*
 * Summary of one reader device: id, name, type, device id and a settable connection flag.
 */
using System;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IReaderDeviceInfoModel
    {
        Guid Id { get; }

        string Name { get; }

        ReaderDeviceType Type { get; }

        string DeviceId { get; }

        bool IsConnected { get; set; }
    }
}
