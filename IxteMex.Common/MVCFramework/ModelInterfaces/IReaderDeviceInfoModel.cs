using System;

using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary> Модель информации об устройстве считывания </summary>
	public interface IReaderDeviceInfoModel
	{
		/// <summary> Уникальный идентификатор </summary>
		Guid Id { get; }

		/// <summary> Имя устройства считывания </summary>
		string Name { get; }

		/// <summary> Тип устройства считывания </summary>
		ReaderDeviceType Type { get; }

		/// <summary> Идентификатор устройства считывания </summary>
		string DeviceId { get; }

		/// <summary> Статус подключения </summary>
		bool IsConnected { get; set; }
	}
}
