/*
 * Lists what the host calls on a wrapped device: info, start, stop, setup, removal, settings agent
 * tasks, and its state.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;

namespace IxteMex.Api.Devices
{
    internal interface IDeviceWrapper
    {
        DeviceInfo GetDeviceInfo();

        void Start();

        void Stop();

        void Setup(DeviceSettings settings);

        void RemoveDevice();

        AgentPostResult SearchSettings(AgentTask task);

        AgentPostResult ConfigureSettings(AgentTask task);

        DeviceStateCode State { get; set; }
    }
}
