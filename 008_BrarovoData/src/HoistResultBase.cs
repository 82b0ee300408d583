namespace Brarovo.Data
{
	/// <summary>
	/// Общие поля для класса-контейнера ответов от Hoist-сервера
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistResultBase")]
	public abstract class HoistResultBase
	{
		#region Поля

		/// <summary>
		/// A plain bool, so a result built by the protected constructor reads false until the
		/// status is set.
		/// </summary>
		private bool operationStatus;
		private string operationDescr;
		private string operationDetails;

		#endregion

		#region Конструкторы

		/// <summary> Конструктор-копия. Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах!</b> </summary>
		protected HoistResultBase()
		{
		}

		/// <summary> Создание полноценного объекта-копии </summary>
		protected HoistResultBase(
			bool operationStatus,
			string operationDescr,
			string operationDetails
		)
		{
			// Both protected constructors exist so that only derived result types can create the
			// common part.
			this.operationStatus = operationStatus;
			this.operationDescr = operationDescr;
			this.operationDetails = operationDetails;
		}

		#endregion

		#region Свойства

		/// <summary> Статус операции </summary>
		public bool OperationStatus
		{
			get { return operationStatus; }
			set { operationStatus = value; }
		}

		/// <summary> Описание проведенной операции </summary>
		public string OperationDescr
		{
			get { return operationDescr; }
			set { operationDescr = value; }
		}

		/// <summary> Подробности проведённой операции </summary>
		public string OperationDetails
		{
			get { return operationDetails; }
			set { operationDetails = value; }
		}

		#endregion
	}
}
