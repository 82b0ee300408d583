using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
/// <summary>
	/// Тип ордера
	/// </summary>
	[DataClass("OrderType")]
	[RootEntity]
	public class OrderType : LocalizableNamePersistedEntity
	{
		private OrderServiceType orderServiceType;
		[HasDefaultValue]
		private bool? defaultForServiceType = false;

		/// <summary>
		/// Protected parameterless constructor, kept for the data framework to create instances.
		/// </summary>
		protected OrderType()
		{
		}
		
		public OrderType(Guid id, LocalizableValue name, OrderServiceType orderServiceType)
			: base(id, name)
		{
			this.orderServiceType = orderServiceType;
		}
		
		/// <summary>
		/// Leaves OrderServiceType null; set it before code that groups types by service kind.
		/// </summary>
		public OrderType(Guid id, LocalizableValue name) : base(id, name)
		{
		}

		/// <summary>
		/// Разновидность ордера
		/// </summary>
		public OrderServiceType OrderServiceType
		{
			get { return orderServiceType; }
			set { orderServiceType = value; }
		}
		
		/// <summary>
		/// Является ли тип ордера по умолчанию для разновидности ордера
		/// </summary>
      public bool? DefaultForServiceType
      {
		  get { return defaultForServiceType; }
        set { defaultForServiceType = value; }
      }
	}
}
