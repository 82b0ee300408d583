/*
 * Serializable snapshot of a terminal's load: a list for kitchens, a list for couriers, a
 * peak-time flag, and an obsolete courier count. Neither constructor creates the two lists, so
 * both stay null until they are assigned through their properties.
 */
namespace Brarovo.Data
{
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

	[DataClassAttribute("DeliveryTerminalWorkloadDto")]
	public class DeliveryTerminalWorkloadDto
	{
		#region Serialized Data Members
		private System.Collections.Generic.List<KitchenWorkloadDto> kitchenWorkload;
		private System.Collections.Generic.List<CourierWorkloadDto> courierWorkload;

		/// <summary>
		/// Marked Obsolete on both the field and the property. The two-argument constructor still
		/// assigns it, and it remains among the serialized members.
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private int couriersCount;
		private bool isTimePeak;
		#endregion Serialized Data Members

		public DeliveryTerminalWorkloadDto()
		{
		}
		
		public DeliveryTerminalWorkloadDto(int couriersCount, bool isTimePeak)
		{
			this.couriersCount = couriersCount;
			this.isTimePeak = isTimePeak;
		}

		public System.Collections.Generic.List<KitchenWorkloadDto> KitchenWorkload
		{
			get { return kitchenWorkload; }
			set { kitchenWorkload = value; }
		}

		public System.Collections.Generic.List<CourierWorkloadDto> CourierWorkload
		{
			get { return courierWorkload; }
			set { courierWorkload = value; }
		}

		[System.Obsolete("Deprecated in Java code")]
		public int CouriersCount
		{
			get { return couriersCount; }
			set { couriersCount = value; }
		}

		public bool IsTimePeak
		{
			get { return isTimePeak; }
			set { isTimePeak = value; }
		}

	}
}
