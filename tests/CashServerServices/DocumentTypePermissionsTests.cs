using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class DocumentTypePermissionsTests
    {
        [Fact]
        public void EachTypeTakesItsOwnCreateProcessViewTripleAndVatInvoiceHasNone()
        {
            Permission create, process, view;

            Assert.True(DocumentType.WRITEOFF_DOCUMENT.TryGetPermissions(out create, out process, out view));
            Assert.Same(Permission.CAN_ACCESS_WRITEOFF_CREATE, create);
            Assert.Same(Permission.CAN_ACCESS_WRITEOFF_REALIZATION, process);
            Assert.Same(Permission.CAN_ACCESS_WRITEOFF_VIEW, view);

            Assert.True(DocumentType.INCOMING_INVENTORY.TryGetPermissions(out create, out process, out view));
            Assert.Same(Permission.CAN_PROCESS_INVENTORY, process);

            Assert.False(DocumentType.VAT_INVOICE.TryGetPermissions(out create, out process, out view));
            Assert.Null(create);
        }
    }
}
