using System;
using System.Linq;
using Brarovo.CashServer.Agent.PowerDevice;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    internal sealed class PowerDevicesService : IPowerDevicesService
    {
        /// <summary>
        /// Queried on each switch for the power devices wired to a table.
        /// </summary>
        private IEntitiesManager _entityManager;

        public PowerDevicesService(IEntitiesManager entitiesManager)
        {
            _entityManager = entitiesManager;
        }

        /// <summary>
        /// Switches on every power device mapped to the table; see SwitchPowerDeviceController for
        /// what throws.
        /// </summary>
        public void StartTimePayServiceControllerOn(ITable table)
        {
            SwitchPowerDeviceController(table, true);
        }

        public void StopTimePayServiceControllerOn(ITable table)
        {
            SwitchPowerDeviceController(table, false);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null table and InvalidOperationException for a table
        /// that is not time-pay; otherwise it switches each matching device.
        /// </summary>
        private void SwitchPowerDeviceController(ITable table, bool on)
        {
            if (table == null)
                throw new ArgumentNullException(nameof(table));

            if (!table.IsTimePayTable)
                throw new InvalidOperationException();

            // A device matches when its TableChannelMap has this table as a key and it is not
            // deleted; with no matches nothing is switched.
            _entityManager.ServerEntities.GetAllNotDeleted<PowerDevice>(device => device.TableChannelMap.ContainsKey(table))
                .ForEach(device => PowerDeviceHelper.Switch(device, table, on));
        }
    }
}
