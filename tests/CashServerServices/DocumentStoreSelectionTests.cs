using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Extensions;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class DocumentStoreSelectionTests
    {
        [Fact]
        public void StoresAreTakenFromTheListOnlyWhenTheDocumentNamesThem()
        {
            // A write-off takes goods from a store and puts them nowhere; a sale has no store side.
            var writeoff = Substitute.For<IDocument>();
            writeoff.DocumentType.Returns(DocumentType.Writeoff);
            writeoff.SourceStore.Returns((IStore)null);
            Assert.Equal(StoreSelectionMode.FromCookingPlaceType, writeoff.GetSourceStoreSelectionMode());
            Assert.Equal(StoreSelectionMode.NotApplicable, writeoff.GetDestinationStoreSelectionMode());

            writeoff.SourceStore.Returns(Substitute.For<IStore>());
            Assert.Equal(StoreSelectionMode.FromList, writeoff.GetSourceStoreSelectionMode());

            var sale = Substitute.For<IDocument>();
            sale.DocumentType.Returns(DocumentType.Sale);
            Assert.Equal(StoreSelectionMode.NotApplicable, sale.GetSourceStoreSelectionMode());
        }
    }
}
