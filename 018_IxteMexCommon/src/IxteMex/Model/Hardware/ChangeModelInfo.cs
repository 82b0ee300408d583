using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware;

namespace IxteMex.Model.Hardware
{
    /// <summary>
    /// Хранит в себе информацию о модели, которая была заменена в результате изменения настроек оборудования.
    /// </summary>
	public class ChangeModelInfo : IChangeModelInfo
    {
		public DeviceItem OldDeviceItem { get; }

	    public DeviceItem NewDeviceItem { get; }
		
        /// <summary>
        /// Both devices are stored as given; either may be null, since nothing here checks them.
        /// </summary>
        public ChangeModelInfo(DeviceItem oldDeviceItem, DeviceItem newDeviceItem)
        {
            OldDeviceItem = oldDeviceItem;
            NewDeviceItem = newDeviceItem;
        }
    }
}
