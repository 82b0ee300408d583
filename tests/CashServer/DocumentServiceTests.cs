using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using NSubstitute;
using Xunit;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;
using IDocumentService = Brarovo.CashServer.Services.Data.IDocumentService;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// Store documents at the till (Services/DocumentService, internal): a new document takes the
    /// next order number, and when the front can't be reached the till goes offline instead; the
    /// actions on each document kind need that kind's permissions; only a document already sent
    /// to the server is printed; an outgoing invoice line is priced by the customer's price category.
    /// </summary>
    public class DocumentServiceTests
    {
        private readonly IMainCashService mainCash = Substitute.For<IMainCashService>();
        private readonly IMainCashInfoService mainCashInfo = Substitute.For<IMainCashInfoService>();
        private readonly IDocumentService service;

        public DocumentServiceTests()
        {
            service = (IDocumentService)ServiceFakes.Create("Brarovo.CashServer.Services.DocumentService", mainCash, mainCashInfo);
            ServiceFakes.Call(service, "Init");
        }

        [Fact]
        public void ANewDocumentTakesTheNextOrderNumberAndWhatItIsGiven()
        {
            mainCashInfo.GetNextOrderNumber().Returns(57);
            var type = Substitute.For<IConfigurablePaymentType>();
            var section = Substitute.For<IRestaurantSection>();
            var (from, to) = (Substitute.For<IStore>(), Substitute.For<IStore>());
            var (customer, supplier, author, approver) = (Substitute.For<IUser>(), Substitute.For<IUser>(), Substitute.For<IUser>(), Substitute.For<IUser>());

            var document = service.CreateDocument(type, DocumentType.InternalTransfer, null, section, from, to, customer, supplier, author, approver);

            Assert.Equal(57, document.Number);
            Assert.Equal(DocumentType.InternalTransfer, document.DocumentType);
            Assert.Equal(new object[] { type, section, from, to, customer, supplier, author, approver }, new object[]
                { document.Type, document.RestaurantSection, document.SourceStore, document.DestinationStore, document.DestinationCustomer, document.Counteragent, document.Author, document.AuthorizedBy });
            Assert.False(document.IsSentToServer);
        }

        [Fact]
        public void WhenTheFrontCannotBeReachedTheTillGoesOfflineAndNoDocumentIsMade()
        {
            mainCashInfo.GetNextOrderNumber().Returns(_ => throw new FrontConnectionException());

            Assert.Null(service.CreateDocument(null, DocumentType.Writeoff, null, null, null, null, null, null, null, null));
            mainCash.ReceivedWithAnyArgs(1).SwitchToOffline(default);
        }

        [Fact]
        public void ADocumentOfUnknownKindIsRefusedBeforeANumberIsUsed()
        {
            Assert.Throws<InvalidEnumArgumentException>(() => service.CreateDocument(null, DocumentType.Unknown, null, null, null, null, null, null, null, null));
            mainCashInfo.DidNotReceive().GetNextOrderNumber();
        }

        [Theory]
        [InlineData(DocumentType.IncomingInventory, DocumentAction.Process, "CAN_PROCESS_INVENTORY")]
        [InlineData(DocumentType.InternalTransfer, DocumentAction.CreateAndEdit, "CAN_ACCESS_INTERNAL_INVOICES_CREATE")]
        [InlineData(DocumentType.OutgoingInvoice, DocumentAction.View, "CAN_ACCESS_INVOICE_VIEW")]
        [InlineData(DocumentType.Writeoff, DocumentAction.Process, "CAN_ACCESS_WRITEOFF_REALIZATION")]
        public void EachActionOnADocumentKindNeedsThatKindsPermission(DocumentType kind, DocumentAction action, string permission)
        {
            Assert.Equal(typeof(Permission).GetField(permission).GetValue(null), service.GetPermissionFor(kind, action));
            Assert.Contains(service.GetPermissionFor(kind, DocumentAction.CreateAndEdit), service.GetCreateAndEditPermissions());
            Assert.DoesNotContain(service.GetPermissionFor(kind, DocumentAction.View), service.GetCreateAndEditPermissions());
        }

        [Fact]
        public void SalesHaveNoDocumentPermissions()
        {
            Assert.Throws<KeyNotFoundException>(() => service.GetPermissionFor(DocumentType.Sale, DocumentAction.View));
        }

        [Fact]
        public void ADocumentNotYetSentToTheServerIsNotPrinted()
        {
            var document = Substitute.For<IDocument>();

            Assert.Throws<InvalidOperationException>(() => service.Print(document, 1));
            _ = document.DidNotReceive().Items;
        }

        /// <summary>2.5 units of a product whose sale price is 100 and whose price in the customer's category is 118, VAT 18%.</summary>
        [Fact]
        public void AnOutgoingInvoiceLineTakesThePriceOfTheCustomersCategory()
        {
            var currency = Substitute.For<ICurrencyProvider>();
            currency.Currency.Returns(Substitute.For<ICurrency>());
            currency.MoneyPrecision.Returns(2);
            CurrencyHelper.SetCurrencyProviderResolver(() => currency);
            var prices = Substitute.For<IPriceListService>();
            var product = Substitute.For<IProduct, Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.Product>>();
            product.SalePrice.Returns(100m);
            product.MeasuringUnit.Returns(Substitute.For<IMeasuringUnit, Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.MeasureUnit>>());
            var category = Substitute.For<IClientPriceCategory>();
            prices.GetPrice(product, null, category).Returns(118m);
            prices.GetTaxCategory(product, null, null, null).VatPercent.Returns(18m);
            var line = Substitute.For<IDocumentItem>();
            line.Dish.Returns(product);
            line.ProductSize.Returns((IProductSize)null);
            line.SourceStore.Returns(Substitute.For<IStore, Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.Store>>());
            var container = Substitute.For<IDocumentItemContainer>();
            container.Mode.Returns(InventoryMode.UnitsCalculating);
            container.Amount.Returns(2.5m);
            var documents = ServiceFakes.Create("Brarovo.CashServer.Services.DocumentService", prices);

            var item = (OutgoingInvoiceItem)ServiceFakes.Call(documents, "ConvertToOutgoingInvoiceItem", line, container, 1, category, null);

            Assert.Equal(new decimal?[] { 118m, 100m, 295m }, new decimal?[] { item.Price, item.PriceWithoutNds, item.Sum });
        }
    }
}
