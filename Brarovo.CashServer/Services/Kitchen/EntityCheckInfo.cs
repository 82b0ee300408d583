using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	/// <summary>
	/// Данные для проверки клиентом актуальности своей копии заказа и его позиций.
	/// </summary>
	[DataContract]
	internal sealed class EntityCheckInfo
	{
		/// <summary>
		/// Id заказа.
		/// </summary>
		[DataMember]
		public Guid OrderId { get; set; }

		/// <summary>
		/// Ревизия заказа.
		/// Логично, что ревизии самих позиций в контексте проверки их актуальности тоже задаются ревизиями заказа.
		/// Например, если у клиента позиция заказа с данной ревизией, то она актуальна на сервере, если
		/// у заказа ревизия не больше этой. А если у клиента ревизия заказа больше, чем на сервере на 2 (допустим) и
		/// 1 было последнее изменение,
		/// то это значит, что в результате добавился элемент или был внесен состав, и все это проявилось вследствие +2.
		/// </summary>
		[DataMember]
		public int Revision { get; set; }
	}
}
