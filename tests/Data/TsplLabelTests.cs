using System.Linq;
using System.Text;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// A TSPL label starts with its size and a cleared buffer and ends with PRINT; the test label is a
    /// frame on the last dot of each axis, its corners labelled with their coordinates.
    /// </summary>
    public class TsplLabelTests
    {
        [Fact]
        public void TestLabelIsSizedFramedAndPrinted()
        {
            var page = new PrinterPageSettings(432, 320, 203, 1, 1, 0, 0);

            var bytes = TsplPrinterDriver.GetTestDocumentAsByteStream(page, 0, "\n").Single();
            var text = Encoding.ASCII.GetString(bytes.ToArray());

            Assert.StartsWith("SIZE 432 dot, 320 dot\nCLS\n", text);
            Assert.Contains("TEXT 5,5,\"1\",0,1,1,\"(0,0)\"\n", text);
            Assert.Contains("TEXT 336,302,\"1\",0,1,1,\"(431,319)\"\n", text);
            Assert.EndsWith("BOX 0,0,431,319,1\nPRINT 1\n", text);
        }

        [Fact]
        public void EmptyLastPageIsNotPrinted()
        {
            var context = new PrintingLayoutContext();

            var chunks = TsplPrinterDriver.EndDocument(context, "\n", false).ToList();

            Assert.Empty(Assert.Single(chunks));
        }
    }
}
