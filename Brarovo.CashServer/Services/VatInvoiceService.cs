/*
 * Builds VAT invoice documents for orders, links them to the order and its payment event, works
 * out invoice numbers and reports which invoice options apply. SaveVatInvoice is the write path:
 * it builds an invoice through CreateVatInvoice, puts the invoice reference on the order builder,
 * saves the order with the caller's lock token, then queues the invoice and the updated payment
 * event for update. Numbering runs from GetVatInvoiceNumberTemplate, which picks the template set
 * for the sale point, legal entity or company, through
 * GetDocumentNumberAndTimeWithInvoiceNumberTemplate, which fills in register, session, order and
 * date placeholders, to GetDocumentNumberAndTime, which adds the next invoice number from the
 * session service. The boolean properties read cafe setup, config and licensing again on each
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Licensing;
using ILicensingService = Brarovo.CashServer.Services.Licensing.ILicensingService;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Providers;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api;
using IxteMex.Api.Common;
using Brarovo.Framework.Data;
using IServiceProvider = System.IServiceProvider;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;

namespace Brarovo.CashServer.Services
{
	internal sealed class VatInvoiceService : ServiceBase, IVatInvoiceService
	{
		private readonly ICashServer cashServer;
		private readonly IEntitiesManager entitiesManager;
		private readonly IConfigService configService;
		private readonly ILicensingService licensingService;

		private readonly ICafeSessionService cafeSessionService;

		public VatInvoiceService(ICashServer cashServer, IEntitiesManager entitiesManager, IConfigService configService, ILicensingService licensingService, ICafeSessionService cafeSessionService, IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			this.cashServer = cashServer;
			this.entitiesManager = entitiesManager;
			this.configService = configService;
			this.licensingService = licensingService;
			this.cafeSessionService = cafeSessionService;
		}

		/// <summary>
		/// Resolved from the static container on every access, not taken through the constructor.
		/// </summary>
		private static IEventsManager EventsManager => DiHelper.Container.Resolve<IEventsManager>();

		/// <summary>
		/// Builds a detailed invoice with status NEW and does not save it. When paCompanyDetails is
		/// null, the CIG, CUP and PA document fields stay null.
		/// </summary>
		public DetailedVatInvoice CreateDetailedVatInvoice(Guid id, [NotNull] string number, DateTime documentTime, Guid customerId, [NotNull] IEnumerable<DetailedVatInvoiceItem> items, int cashRegisterNumber, int sessionNumber, int orderNumber, string fiscalChequeNumber, string fiscalRegisterNumber, Guid orderId, bool fpm, IDictionary<Guid, decimal> payments, PaCompanyDetails paCompanyDetails, bool isSplitVat)
		{
			if (number == null)
			{
				throw new ArgumentNullException(nameof(number));
			}
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}
			DetailedVatInvoice detailedVatInvoice = new DetailedVatInvoice(id, documentTime, number, DocumentStatus.NEW, customerId, configService.RestarauntDepartment.ConvertTo(), orderId, documentTime, fpm)
			{
				CashRegisterNumber = cashRegisterNumber,
				SessionNumber = sessionNumber,
				OrderNumber = orderNumber,
				FiscalChequeNumber = fiscalChequeNumber,
				FiscalRegisterNumber = fiscalRegisterNumber,
				CigCode = paCompanyDetails?.CigCode,
				CupCode = paCompanyDetails?.CupCode,
				PaDocumentType = paCompanyDetails?.DocumentType,
				PaDocumentNumber = paCompanyDetails?.DocumentNumber,
				SplitVat = isSplitVat
			};
			detailedVatInvoice.Items.AddRange(items);
			detailedVatInvoice.Payments.AddRange(payments);
			return detailedVatInvoice;
		}

		public VatInvoice CreateVatInvoice(string number, DateTime documentTime, Guid customerId, IEnumerable<ConsolidatedVatInvoiceItem> items, int cashRegisterNumber, int sessionNumber, int orderNumber, string fiscalChequeNumber, string fiscalRegisterNumber)
		{
			if (number == null)
			{
				throw new ArgumentNullException(nameof(number));
			}
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}
			// The id is generated here, so callers get it only from the returned invoice.
			VatInvoice vatInvoice = new VatInvoice(Guid.NewGuid(), documentTime, number, DocumentStatus.NEW, customerId, configService.RestarauntDepartment.ConvertTo())
			{
				CashRegisterNumber = cashRegisterNumber,
				SessionNumber = sessionNumber,
				OrderNumber = orderNumber,
				FiscalChequeNumber = fiscalChequeNumber,
				FiscalRegisterNumber = fiscalRegisterNumber
			};
			vatInvoice.Items.AddRange(items);
			return vatInvoice;
		}

		/// <summary>
		/// Order of steps matters: the order is saved with the invoice reference first, then the
		/// invoice is queued, and only then is the payment event updated, saved and queued.
		/// </summary>
		public void SaveVatInvoice([NotNull] IBaseOrderBuilder orderBuilder, string number, DateTime documentTime, Guid customerId, IEnumerable<ConsolidatedVatInvoiceItem> items, int cashRegisterNumber, int sessionNumber, int orderNumber, string fiscalChequeNumber, string fiscalRegisterNumber, bool isEInvoice, ILockedObjectsToken token)
		{
			VatInvoice vatInvoice = CreateVatInvoice(number, documentTime, customerId, items, cashRegisterNumber, sessionNumber, orderNumber, fiscalChequeNumber, fiscalRegisterNumber);
			// The e-invoice flag is kept only on the order's invoice info, because
			// CreateVatInvoice takes no such flag.
			orderBuilder.VatInvoiceInfo = new OrderVatInvoiceInfo(vatInvoice.Id, customerId, number, documentTime, isEInvoice);
			orderBuilder.ToBaseOrder().Save(token);
			cashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(vatInvoice);
			// This step expects a payment event for the order to exist already; the result is used
			// directly.
			OrderPaymentEvent orderPaymentEvent = EventsManager.SelectServerEvent<OrderPaymentEvent>(entity => entity.OrderId == orderBuilder.Id);
			orderPaymentEvent.SetVatInvoiceId(vatInvoice.Id);
			EventsManager.Save(new[] { orderPaymentEvent });

			// The event's converted form is queued, so the payment event and the invoice both
			// reach the update queue.
			cashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(orderPaymentEvent.ConvertTo());
		}

		[Pure]
		public (string number, DateTime time) GetDocumentNumberAndTime(int orderNumber, [NotNull] ICafeSession cafeSession, DateTime? documentTime = null)
		{
			if (cafeSession == null)
			{
				throw new ArgumentNullException(nameof(cafeSession));
			}
			var vatInvoiceNumberTemplate = GetVatInvoiceNumberTemplate();

			var invoiceNumber = cafeSessionService.GetNextVatInvoiceNumber(cafeSession.CashRegister.Number);
			var documentDateTime = documentTime ?? DateTime.Now;

			var result = GetDocumentNumberAndTimeWithInvoiceNumberTemplate(orderNumber, cafeSession, documentDateTime)
				.Replace("{invoiceNumber}", invoiceNumber.ToString());

			return (result, documentDateTime);
		}

		[Pure]
		public string GetDocumentNumberAndTimeWithInvoiceNumberTemplate(int orderNumber, [NotNull] ICafeSession cafeSession, DateTime dateTime)
		{
			if (cafeSession == null)
			{
				throw new ArgumentNullException(nameof(cafeSession));
			}

			var template = GetVatInvoiceNumberTemplate();
			return new StringBuilder(template)
				.Replace("{cashNum}", cafeSession.CashRegister.Number.ToString())
				.Replace("{sessionNum}", cafeSession.Number.ToString())
				.Replace("{orderNum}", orderNumber.ToString())
				.Replace("{d}", dateTime.ToString("%d"))
				.Replace("{dd}", dateTime.ToString("dd"))
				.Replace("{m}", dateTime.ToString("%M"))
				.Replace("{mm}", dateTime.ToString("MM"))
				.Replace("{yy}", dateTime.ToString("yy"))
				.Replace("{yyyy}", dateTime.ToString("yyyy"))
				.Replace("{D}", FrontCorporatedProperties.Instance.DepartmentCode)
				.ToString();
		}

		[Pure]
		public string GetVatInvoiceNumberTemplate()
		{
			var genNumberSettingList = entitiesManager.ServerEntities.GetAllNotDeleted<CashServer.Data.DocumentNumberingSettings>(
				setting => Equals(setting.DocumentType, DocumentType.VAT_INVOICE));

			// генератор может быть привязан к точке продаж
			var enterpriseNumberSetting = genNumberSettingList
				.FirstOrDefault(setting => setting.CorporatedId == configService.RestarauntDepartment.Id);
			// генератор может быть привязан к компании (здесь находится юр. лицо, к которому привязано заведение)...
			var departmentNumberSetting = genNumberSettingList
				.FirstOrDefault(setting => setting.CorporatedId == this.configService.CorporatedProps.CorporationId);
			// ...и генератор может быть привязан к юр. лицу
			var currentJurPerson = configService.RestarauntDepartment.Parent as CashServer.Data.Entities.CashServerEntities.JurPerson;
			// The legal-entity level is used only when the department's parent is a JurPerson;
			// otherwise it is skipped.
			var jurPersonNumberSetting = currentJurPerson != null
				? genNumberSettingList.FirstOrDefault(setting => setting.CorporatedId == currentJurPerson.Id)
				: null;

			return enterpriseNumberSetting?.Template ?? jurPersonNumberSetting?.Template ?? departmentNumberSetting?.Template;
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, this is true for organization-only requisites,
		/// or for organization-and-guest requisites when a VAT account (NdsAccount) is set.
		/// </summary>
		public bool IsNeedPrintVatInvoice => configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_AND_GUEST_DETAILS && FrontCorporatedProperties.Instance.NdsAccount != null
			|| configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS;

		/// <summary>
		/// A forced e-invoice country in config, or any one of the four licensed e-invoice
		/// variants, turns this on.
		/// </summary>
		public bool IsEInvoiceEnabled => !configService.CashServerConfig.ForceEInvoiceCountry.IsNullOrEmpty()
			|| licensingService.IsItalianEInvoiceActive()
			|| licensingService.IsPolishEInvoiceActive()
			|| licensingService.IsBulgarianEInvoiceActive()
			|| licensingService.IsSpanishEInvoiceActive();

		/// <summary>
		/// A detailed invoice needs both a printable VAT invoice and active e-invoicing.
		/// </summary>
		public bool IsNeedPrintDetailedVatInvoice => IsNeedPrintVatInvoice && IsEInvoiceEnabled;

		public bool IsNeedShowOrganizationDetails => GetIsNeedShowOrganizationDetails();

		/// <summary>
		/// When e-invoicing is forced or the Italian, Polish or Bulgarian license is active,
		/// details are shown only for organization-only requisites; otherwise both organization
		/// modes show them. The Spanish license is not part of this check, so with only that
		/// license active, the broader rule applies.
		/// </summary>
		private bool GetIsNeedShowOrganizationDetails()
		{
			if (!configService.CashServerConfig.ForceEInvoiceCountry.IsNullOrEmpty()
				|| licensingService.IsItalianEInvoiceActive()
				|| licensingService.IsPolishEInvoiceActive()
				|| licensingService.IsBulgarianEInvoiceActive())
			{
				return configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS;
			}

			return configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_AND_GUEST_DETAILS
				|| configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS;
		}

		public bool IsNeedShowOrganizationDetailsOnly => configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS;

		/// <summary>
		/// True only when the get-number and confirm-number e-invoice notification handlers are
		/// each registered exactly once.
		/// </summary>
		public bool HasExactlyOneEInvoiceHandlerSet =>
			ServiceProviderFactory.Extensions.Notifications.HasExactlyOneGetEInvoiceNumberHandler
			&& ServiceProviderFactory.Extensions.Notifications.HasExactlyOneConfirmEInvoiceNumberProcessedHandler;
	}
}
