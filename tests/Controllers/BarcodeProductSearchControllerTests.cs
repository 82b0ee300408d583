using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Controllers.Core;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class BarcodeProductSearchControllerTests
    {
        // A weight ticket's barcode (as the price ticket makes it) for a short article scans back to its product.
        [Fact]
        public void AShortArticlesWeightTicketBarcodeFindsItsProduct()
        {
            var type = typeof(PrintManager).Assembly.GetType("IxteMex.Controllers.Barcode.BarcodeProductSearchController", true);
            var product = Substitute.For<IProductModel>();
            product.BaseProduct.Num.Returns("123");
            var controller = FormatterServices.GetUninitializedObject(type);
            type.GetProperty("GetFilteredProducts").SetValue(controller, (Func<IEnumerable<IProductModel>>)(() => new[] { product }));
            var ticketBarcode = BarcodeEan13.CreateWeightBarcodeForProduct(1, "123", 0.5m);

            var found = type.GetMethod("GetOneProductByBarcode", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(BarcodeEan13) }, null)
                .Invoke(controller, new object[] { ticketBarcode });

            Assert.Equal("2100123005000", ticketBarcode.BarcodeString);
            Assert.Same(product, found);
        }
    }
}
