/*
 * Pairs two nullable durations in minutes for a terminal, one for courier delivery and one for
 * self-service. Null leaves a duration unset, and the setters store any value, negative ones
 * included, without checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[DataClass("TerminalDeliveryDuration")]
	public class TerminalDeliveryDuration {

		private long? courierDeliveryDurationInMinutes;

		private long? selfServiceDeliveryDurationInMinutes;

		/// <summary>
		/// Leaves both durations null until the properties are set.
		/// </summary>
		public TerminalDeliveryDuration(){
		}

		public TerminalDeliveryDuration(long? courierDeliveryDurationInMinutes, long? selfServiceDeliveryDurationInMinutes){
			this.courierDeliveryDurationInMinutes = courierDeliveryDurationInMinutes;
			this.selfServiceDeliveryDurationInMinutes = selfServiceDeliveryDurationInMinutes;
		}

		public long? CourierDeliveryDurationInMinutes{
			get{ return courierDeliveryDurationInMinutes; }
			set{ courierDeliveryDurationInMinutes = value; }
		}

		public long? SelfServiceDeliveryDurationInMinutes{
			get{ return selfServiceDeliveryDurationInMinutes; }
			set{ selfServiceDeliveryDurationInMinutes = value; }
		}
	}
}
