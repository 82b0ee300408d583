using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Информация о сервере и его базе данных, общая для всех серверов.
	/// Отличие от ServerVolatileInfo в том, что меняется редко (только после переустановки сервера,
	/// или при каких-либо изменениях в "железе/окружении").
	/// В отличие от VolatileInfo, рассылается по платформам.
	/// </summary>
	[DataClass("ServerFingerPrintsInfo")]
	public class ServerFingerPrintsInfo {
		private string crmId;

		private string hwId;

		private Guid? dbId;

		private string installationPath;

		protected ServerFingerPrintsInfo() {}

		/// <summary>
		/// None of the arguments is checked, so any field may be null.
		/// </summary>
		public ServerFingerPrintsInfo(string crmId, string hwId, Guid? dbId, string installationPath) {
			this.crmId = crmId;
			this.hwId = hwId;
			this.dbId = dbId;
			this.installationPath = installationPath;
		}

		/// <summary>
		/// Идентификатор сервера Store
		/// </summary>
		public string CrmId {
			// The CrmId setter allows null; any check is left to callers.
			get { return crmId; }
			set { crmId = value; }
		}

		/// <summary>
		/// Идентификатор хоста
		/// </summary>
		public string HwId {
			// The HwId setter allows null; any check is left to callers.
			get { return hwId; }
			set { hwId = value; }
		}

		/// <summary>
		/// Идентификатор базы данных сервера Store
		/// </summary>
		public Guid? DbId {
			// DbId is nullable, so code that reads it must handle the case where no id is set.
			get { return dbId; }
			set { dbId = value; }
		}

		/// <summary>
		/// Путь установки сервера
		/// </summary>
		public string InstallationPath {
			// The path is stored as given, without normalisation.
			get { return installationPath; }
			set { installationPath = value; }
		}
	}
}
