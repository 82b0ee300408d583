/*
 * Serializable pair of delivery durations for a terminal, one for courier delivery and one for
 * self-service. Each is a nullable long, so either can be absent. No unit appears in this code,
 * and values pass through the constructor and setters unchanged.
 */
namespace Brarovo.Data
{
using System.Xml.Schema;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

	[DataClassAttribute("TerminalDeliveryDurationDto")]
	public class TerminalDeliveryDurationDto
	{
		#region Serialized Data Members
		private long? courierDeliveryTime;
		private long? selfServiceDeliveryTime;
		#endregion Serialized Data Members

		public TerminalDeliveryDurationDto()
		{
		}
		
		public TerminalDeliveryDurationDto(long? courierDeliveryTime, long? selfServiceDeliveryTime)
		{
			this.courierDeliveryTime = courierDeliveryTime;
			this.selfServiceDeliveryTime = selfServiceDeliveryTime;
		}

		public long? CourierDeliveryTime
		{
			get { return courierDeliveryTime; }
			set { courierDeliveryTime = value; }
		}

		public long? SelfServiceDeliveryTime
		{
			get { return selfServiceDeliveryTime; }
			set { selfServiceDeliveryTime = value; }
		}

	}
}
