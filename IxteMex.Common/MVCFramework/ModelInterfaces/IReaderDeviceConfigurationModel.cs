using System.Collections.ObjectModel;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>
	/// Reader device setup; SelectedReaderDeviceInfo is null when nothing is chosen.
	/// </summary>
	public interface IReaderDeviceConfigurationModel
	{
		/// <summary> Информация о выбранном устройстве считывания (если нет возвращает null) </summary>
		IReaderDeviceInfoModel SelectedReaderDeviceInfo { get; set; }

		/// <summary> Список всех устройств считывания </summary>
		ObservableCollection<IReaderDeviceInfoModel> RegisteredReaderDevices { get; }

		/// <summary>
		/// Reloads the device list and connection states.
		/// </summary>
		void Update();
	}
}
