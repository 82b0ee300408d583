/*
 * Immutable record of one delivery as a row of a route list. It carries the position in the list,
 * the delivery number, the customer and phone, the address text with region and comment, two
 * separate address lines, comments, courier, operator and delivery time. The constructor only
 * copies its arguments, so nothing is validated and nulls pass through to the report unchanged.
 */
using System;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    [Serializable]
    public sealed class DeliveryInRouteListInfo
    {
        /// <summary>
        /// Position of this delivery within the route list, kept apart from DeliveryNumber.
        /// </summary>
        public int NumberInRouteList { get; }
        
        public int DeliveryNumber { get; }

        public string RestourantLegalName { get; }
        
        public string CustomerNameAndPatronymic { get; }

        public string CustomerSurname { get; }

        public string PhoneNumber { get; }

        public string Address { get; }
        
        public string Region { get; }
        
        public string AddressComment { get; }

        public string Comments { get; }

        public string Courier { get; }

        public string DeliveryOperator { get; }

        public DateTime DeliverTime { get; }

        public string AddressLine1 { get; }

        public string AddressLine2 { get; }


        /// <summary>
        /// Parameters follow the order of the property declarations, so callers passing them
        /// positionally must keep that order.
        /// </summary>
        public DeliveryInRouteListInfo(
			int numberInRouteList,
			int deliveryNumber,
			string restourantLegalName,
			string customerNameAndPatronymic,
			string customerSurname,
			string phoneNumber,
			string address,
            string region,
            string addressComment,
            string comments,
            string courier,
            string deliveryOperator,
			DateTime deliverTime,
			string addressLine1,
			string addressLine2)
        {
            NumberInRouteList = numberInRouteList;
            DeliveryNumber = deliveryNumber;
            RestourantLegalName = restourantLegalName;
            CustomerNameAndPatronymic = customerNameAndPatronymic;
            CustomerSurname = customerSurname;
            PhoneNumber = phoneNumber;
            Address = address;
            Region = region;
            AddressComment = addressComment;
            Comments = comments;
            Courier = courier;
            DeliveryOperator = deliveryOperator;
            DeliverTime = deliverTime;
			AddressLine1 = addressLine1;
			AddressLine2 = addressLine2;
		}
    }
}
