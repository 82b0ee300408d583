using System;
using Brarovo.Framework.Data;
using Brarovo.Data.Serializer;
namespace Brarovo.Data {
	/// <summary>Задача агенту о вызове тестовой синхронной функции устройства</summary>
    [DataClass("ExecuteDeviceTestTask")]
	public class ExecuteDeviceTestTask : AgentTask {
        /// <summary>
        /// The test kind is stored as given and is not checked here.
        /// </summary>
        private DeviceTestKind testKind;

		/// <summary>
		/// Вид тестовой операции
		/// </summary>
		public DeviceTestKind TestKind {
			get { return testKind; }
			set { testKind = value; }
		}

        /// <summary>
        /// Конструктор по умолчанию для создания экземпляров при сериализации
        /// </summary>
		protected ExecuteDeviceTestTask() {}

        /// <param name="success">Успешность завершения операции</param>
        /// <param name="id">Идентификатор задачи</param>
		/// <param name="deviceId">Идентификатор устройства</param>
        /// <param name="testKind">Вид тестовой операции</param>
		public ExecuteDeviceTestTask(Boolean success, Guid? id, Guid? deviceId, DeviceTestKind testKind): base( success, id, deviceId ) {
			// The id, the device id and the success flag are passed on to the base task; only the
			// test kind is kept by this class.
			this.testKind = testKind;
		}
	}
}
