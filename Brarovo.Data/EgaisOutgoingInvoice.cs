/*
 * Holds an outgoing EGAIS invoice record. The invoice-wide fields go to EgaisAbstractInvoice
 * through the constructors, and this class adds the invoice type, the processing and confirmation
 * statuses, the sender and destination RarIds, and a set of ticket and confirmation payloads. The
 * full constructor fills most of these, while the short one leaves the payloads null. The ticket
 * result fields and ReplyIdAct are filled only later through their setters. The fields marked
 * NotNullField are guarded only in their setters, not in the constructors.
 */
namespace Brarovo.Data
{
	/// <summary>
	/// Накладная ЕГАИС исходящая.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisOutgoingInvoice")]
	public class EgaisOutgoingInvoice : Brarovo.Data.EgaisAbstractInvoice, Brarovo.Data.WithRequestRepealIncoming
	{
	
		/// <summary>
		/// Тип накладной ЕГАИС.
		/// </summary>
		private Brarovo.Data.EgaisOutgoingInvoiceType outgoingInvoiceType;
	
		/// <summary>
		/// Статус обработки документа.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private Brarovo.Data.EgaisOutgoingInvoiceStatus status;
	
		/// <summary>
		/// Информация о квитировании (состояние квитанция), которая не пришла по какой-то причине.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private Brarovo.Data.EgaisOutgoingInvoiceConfirmStatus confirmStatus;
	
		/// <summary>
		/// Neither constructor sets this, so it stays null until ReplyIdAct is assigned.
		/// </summary>
		private string replyIdAct;
		
		/// <summary>
		/// Although this field is marked obsolete, the full constructor still stores its
		/// egaisConfirmData argument here; the short constructor leaves it null.
		/// </summary>
		[System.ObsoleteAttribute("Deprecated in Java code")]
		private Brarovo.Data.EgaisConfirmTicketData egaisConfirmData;

		/// <summary>
		/// Neither constructor sets this field or the other three EgaisResultData fields, so each
		/// stays null until its property is assigned.
		/// </summary>
		private Brarovo.Data.EgaisResultData ticketSentReceiveData;

		private Brarovo.Data.EgaisResultData ticketSentProcessData;

		/// <summary>
		/// Only the full constructor or the RecipientConfirmData setter fills this; after the short
		/// constructor it is null.
		/// </summary>
		private Brarovo.Data.EgaisConfirmData recipientConfirmData;

		private Brarovo.Data.EgaisResultData ticketChangedReceiveData;

		private Brarovo.Data.EgaisResultData ticketChangedProcessData;

		/// <summary>
		/// RarId отправителя.
		///
		/// Стоит заметить, что этот PartyId используется только для отправки.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string senderRarId = "";

		/// <summary>
		/// RarId получателя.
		///
		/// Стоит заметить, что этот партиID используется только для отправки.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string destinationRarId = "";


		/// <summary>
		/// Создает экземпляр класса EgaisOutgoingInvoice. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisOutgoingInvoice()
		{
		}
	
		/// <summary>
		/// Builds a fully populated invoice: the first fifteen arguments go to the base class
		/// unchanged, and the rest are stored here as given, with no null check, even for fields
		/// marked NotNullField.
		/// </summary>
		public EgaisOutgoingInvoice(System.Guid id, System.Nullable<System.Guid> departmentId, Brarovo.Data.EgaisApiVersion versionInvoice, string identityId, System.Nullable<bool> packed, string wbRegId, string wbNumber, System.Nullable<System.DateTime> wbDate, System.Nullable<System.DateTime> shippingDate, Brarovo.Data.EgaisTransportInfo transportInfo, Brarovo.Data.EgaisOrganizationInfo shipperInfo, Brarovo.Data.User shipper, Brarovo.Data.EgaisOrganizationInfo recipientInfo, Brarovo.Data.EgaisOrganizationInfo supplierInfo, string invoiceBase, Brarovo.Data.EgaisOutgoingInvoiceType outgoingInvoiceType, Brarovo.Data.EgaisOutgoingInvoiceStatus status, Brarovo.Data.EgaisOutgoingInvoiceConfirmStatus confirmStatus, string senderRarId, string destinationRarId, Brarovo.Data.EgaisConfirmTicketData egaisConfirmData, Brarovo.Data.EgaisConfirmData recipientConfirmData)
			: base(id, departmentId, versionInvoice, identityId, packed, wbRegId, wbNumber, wbDate, shippingDate, transportInfo, shipperInfo, shipper, recipientInfo, supplierInfo, invoiceBase)
		{
			this.outgoingInvoiceType = outgoingInvoiceType;
			this.status = status;
			this.confirmStatus = confirmStatus;
			this.senderRarId = senderRarId;
			this.destinationRarId = destinationRarId;
			this.egaisConfirmData = egaisConfirmData;
			this.recipientConfirmData = recipientConfirmData;
		}
		
		/// <summary>
		/// Builds a minimal invoice: the base gets only the id, the API version and the shipper and
		/// recipient info, and both confirmation payloads stay null.
		/// </summary>
		public EgaisOutgoingInvoice(System.Guid id, Brarovo.Data.EgaisApiVersion versionInvoice, Brarovo.Data.EgaisOrganizationInfo shipperInfo, Brarovo.Data.EgaisOrganizationInfo recipientInfo, Brarovo.Data.EgaisOutgoingInvoiceType outgoingInvoiceType, Brarovo.Data.EgaisOutgoingInvoiceStatus status, Brarovo.Data.EgaisOutgoingInvoiceConfirmStatus confirmStatus, string senderRarId, string destinationRarId)
			: base(id, versionInvoice, shipperInfo, recipientInfo)
		{
			this.outgoingInvoiceType = outgoingInvoiceType;
			this.status = status;
			this.confirmStatus = confirmStatus;
			this.senderRarId = senderRarId;
			this.destinationRarId = destinationRarId;
		}

		/// <summary>
		/// This field has no NotNullField mark and the setter has no guard, so null can be assigned
		/// here.
		/// </summary>
		public Brarovo.Data.EgaisOutgoingInvoiceType OutgoingInvoiceType
		{
			get
			{
				return this.outgoingInvoiceType;
			}
			set
			{
				this.outgoingInvoiceType = value;
			}
		}

		public Brarovo.Data.EgaisOutgoingInvoiceStatus Status
		{
			get
			{
				return this.status;
			}
			set
			{
				// Rejecting null here keeps the NotNullField rule for status once the object
				// exists; a constructor argument is not checked.
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.status = value;
			}
		}
		
		public Brarovo.Data.EgaisOutgoingInvoiceConfirmStatus ConfirmStatus
		{
			get
			{
				return this.confirmStatus;
			}
			set
			{
				// Same guard as in Status, applied to the confirmation status field.
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.confirmStatus = value;
			}
		}

		public string SenderRarId
		{
			get
			{
				return this.senderRarId;
			}
			set
			{
				// Null is rejected, but an empty string, the field's default, is accepted.
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.senderRarId = value;
			}
		}

		public string DestinationRarId
		{
			get
			{
				return this.destinationRarId;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.destinationRarId = value;
			}
		}
	
		public string ReplyIdAct
		{
			get
			{
				return this.replyIdAct;
			}
			
			// There is no null guard, because replyIdAct has no NotNullField mark, so assigning
			// null returns it to its initial state.
			set
			{
				this.replyIdAct = value;
			}
		}
		
		/// <summary>
		/// Obsolete like its backing field; a read returns whatever the full constructor or an
		/// earlier set stored.
		/// </summary>
		[System.ObsoleteAttribute("Deprecated in Java code")]
		public Brarovo.Data.EgaisConfirmTicketData EgaisConfirmData
		{
			get
			{
				return this.egaisConfirmData;
			}
			
			set
			{
				this.egaisConfirmData = value;
			}
		}
		
		public Brarovo.Data.EgaisResultData TicketSentReceiveData
		{
			get
			{
				return this.ticketSentReceiveData;
			}
			
			set
			{
				this.ticketSentReceiveData = value;
			}
		}
		
		public Brarovo.Data.EgaisResultData TicketSentProcessData
		{
			get
			{
				return this.ticketSentProcessData;
			}
			
			set
			{
				this.ticketSentProcessData = value;
			}
		}
		
		public Brarovo.Data.EgaisConfirmData RecipientConfirmData
		{
			get
			{
				return this.recipientConfirmData;
			}
			
			set
			{
				this.recipientConfirmData = value;
			}
		}
		
		public Brarovo.Data.EgaisResultData TicketChangedReceiveData
		{
			get
			{
				return this.ticketChangedReceiveData;
			}
			
			set
			{
				this.ticketChangedReceiveData = value;
			}
		}
		
		public Brarovo.Data.EgaisResultData TicketChangedProcessData
		{
			get
			{
				return this.ticketChangedProcessData;
			}
			
			set
			{
				this.ticketChangedProcessData = value;
			}
		}
	}
}
