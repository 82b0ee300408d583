using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Устройство скидки
	/// </summary>
	[RootEntity]
	[DataClass("DiscountDevice")]
	public class DiscountDevice : AgentDevice
	{
		protected DiscountDevice() // Для RPC
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		/// <param name="name">Название</param>
		/// <param name="agentId">Идентификатор агента</param>
		/// <param name="driver">Драйвер</param>
		public DiscountDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver)
			: base(id, name, agentId, driver)
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		/// <param name="name">Название</param>
		public DiscountDevice(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}


		/// <summary>
		/// Признак системного устройства.
		/// </summary>
		public bool? System
		{
			// Nullable, so three states exist: null, false and true.
			get { return system; }
			set { system = value; }
		}

		/// <summary>
		/// Starts as false rather than null, so a fresh device reads as not a system device.
		/// </summary>
		[HasDefaultValue]
		private bool? system = false;
	}
}
