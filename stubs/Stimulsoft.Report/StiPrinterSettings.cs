// Stand-in for Stimulsoft.Report.Print.StiPrinterSettings: how a report is printed.
namespace Stimulsoft.Report
{
    public class StiPrinterSettings
    {
        public int Copies { get; set; } = 1;

        /// <summary>The printer to use; the default printer when empty.</summary>
        public string PrinterName { get; set; } = string.Empty;
    }
}
