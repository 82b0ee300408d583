/*
 * Kitchen workload entries and a peak-time flag, serialized under the KitchenWorkloadInfo and
 * TimePeak element names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRestaurantWorkload
	{
		[XmlElement("KitchenWorkloadInfo", typeof(IKitchenWorkload))]
		IEnumerable<IKitchenWorkload> KitchenWorkload { get; }

		[XmlElement("TimePeak")]
		bool IsTimePeak { get; }
	}
}
