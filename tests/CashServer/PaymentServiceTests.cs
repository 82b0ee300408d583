using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using NSubstitute;
using Xunit;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The payment types a till may offer (Services/PaymentService, internal): a type configured for
    /// documents counts only with the settings of its own document kind, may be used for orders only
    /// as a cash receipt or a write-off from a listed store, and is offered unless hidden, without
    /// a fiscal payment method where that is enforced, or left out by the group.
    /// </summary>
    public class PaymentServiceTests
    {
        private readonly IEntitiesManager entities = Substitute.For<IEntitiesManager>();
        private readonly IConfigService config = Substitute.For<IConfigService>();
        private readonly ILicensingService licensing = Substitute.For<ILicensingService>();
        private readonly List<IPaymentType> excluded = new List<IPaymentType>();
        private readonly IPaymentService service;

        public PaymentServiceTests()
        {
            config.Group.Current.ExludedPaymentTypes.Returns(excluded);
            service = (IPaymentService)ServiceFakes.Create("Brarovo.CashServer.Services.PaymentService", entities, config, licensing);
        }

        [Fact]
        public void TheConfigurableTypesAreThoseWhoseSettingsFitTheirDocumentKind()
        {
            var writeoff = Configurable(DocumentType.Writeoff, Settings("Writeoff"));
            var mismatched = Configurable(DocumentType.Writeoff, Settings("OutgoingInvoice"));
            var invoice = Configurable(DocumentType.OutgoingInvoice, Settings("OutgoingInvoice"));
            var inventory = Configurable(DocumentType.Inventory, null);
            entities.ServerEntities.GetAllNotDeleted<IConfigurablePaymentType>().Returns(new[] { writeoff, mismatched, invoice, inventory });

            Assert.Equal(new[] { writeoff, invoice, inventory }, service.GetConfigurablePaymentTypes());
        }

        [Theory]
        [InlineData(DocumentType.OutgoingInvoice, "Writeoff", false)]
        [InlineData(DocumentType.Transformation, "Transformation", true)]
        [InlineData(DocumentType.Transformation, null, false)]
        [InlineData(DocumentType.INCOMING_INVOICE, null, true)]
        [InlineData(DocumentType.InternalTransfer, "Writeoff", false)]
        [InlineData(DocumentType.CASH_RECEIPT, null, false)]
        public void ADocumentKindTakesOnlyItsOwnSettings(DocumentType kind, string settings, bool valid)
        {
            Assert.Equal(valid, service.IsValidPaymentType(Configurable(kind, null), kind, Settings(settings)));
        }

        [Theory]
        [InlineData(null, StoreSelectionMode.NotApplicable, true)]
        [InlineData(DocumentType.CASH_RECEIPT, StoreSelectionMode.NotApplicable, true)]
        [InlineData(DocumentType.Writeoff, StoreSelectionMode.FromList, true)]
        [InlineData(DocumentType.Writeoff, StoreSelectionMode.FromCookingPlaceType, false)]
        [InlineData(DocumentType.OutgoingInvoice, StoreSelectionMode.FromList, false)]
        public void OrdersTakeOnlyCashReceiptsAndWriteoffsFromAListedStore(DocumentType? kind, StoreSelectionMode mode, bool valid)
        {
            IPaymentType type = Substitute.For<IPaymentType>();
            if (kind != null)
            {
                var configurable = Configurable(kind.Value, null);
                configurable.SourceStoreSelectionSettings.SelectionMode.Returns(mode);
                type = configurable;
            }

            Assert.Equal(valid, service.IsPaymentTypeValidForOrders(type));
        }

        [Theory]
        [InlineData(false, false, false, true)]
        [InlineData(true, false, false, false)]
        [InlineData(false, true, false, false)]
        [InlineData(false, false, true, false)]
        public void ATypeIsOfferedUnlessHiddenWithoutAFiscalMethodOrLeftOutByTheGroup(bool hidden, bool noFiscalMethod, bool leftOut, bool offered)
        {
            var type = Substitute.For<IPaymentType>();
            type.HideInFront.Returns(hidden);
            type.PrintCheque.Returns(true);
            type.PaymentMethod.IsCash.Returns(!noFiscalMethod);
            licensing.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_FZ54_PAYMENT_METHOD).Returns(true);
            if (leftOut)
                excluded.Add(type);

            Assert.Equal(offered, service.IsEnabled(type));
            Assert.Equal(!noFiscalMethod && !leftOut, service.IsEnabled(type, true));
        }

        private static IConfigurablePaymentType Configurable(DocumentType kind, IDocumentTypeSettings settings)
        {
            var type = Substitute.For<IConfigurablePaymentType>();
            type.DocumentType.Returns(kind);
            type.DocumentTypeSettings.Returns(settings);
            return type;
        }

        private static IDocumentTypeSettings Settings(string kind)
        {
            return kind == null ? null : (IDocumentTypeSettings)FormatterServices.GetUninitializedObject(
                ServiceFakes.Library.GetType("Brarovo.CashServer.Services.DocumentService+" + kind + "DocumentTypeSettings", true));
        }
    }
}
