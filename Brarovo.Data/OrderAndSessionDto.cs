/*
 * Bundles event data that is returned together: events grouped under Guid keys, close-session
 * events, and invoice customer details under Guid keys.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data 
{
	[DataClass("OrderAndSessionDto")]
	public class OrderAndSessionDto
	{
		public Dictionary<Guid, ICollection<BrarovoEvent>> TransactionMap
		{
			get { return transactionMap; }
			set { transactionMap = value; }
		}
		
		public ICollection<CloseSessionEvent> CloseSessionEvents
		{
			get { return closeSessionEvents; }
			set { closeSessionEvents = value; }
		}
		
		public Dictionary<Guid, OrderVatInvoiceCustomerDto> OrderInvoices
		{
			get { return orderInvoices; }
			set { orderInvoices = value; }
		}

		/// <summary>
		/// All three collections stay null until assigned, and nothing here creates them or links
		/// their keys to each other.
		/// </summary>
		public OrderAndSessionDto()
		{
		}
		private Dictionary<Guid, ICollection<BrarovoEvent>> transactionMap;
		private ICollection<CloseSessionEvent> closeSessionEvents;
		private Dictionary<Guid, OrderVatInvoiceCustomerDto> orderInvoices;
	}
}
