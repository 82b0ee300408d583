/*
 * Stores the settings of a cheque printer driver data class: a reference to an attached printer
 * device and three emulation flags marked HasDefaultValue. Nothing here acts on these settings;
 * each property reads or writes its field directly, with no checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("CashServerDriver")]
  public class CashServerDriver : ChequePrinterDriver
  {
    private IPrinterDevice printerDevice;

    [HasDefaultValue]
    private bool emulateDayShift;
    [HasDefaultValue]
    private bool emulateFiscalReports;
    [HasDefaultValue]
    private bool emulateFiscalCheques;

    /// <summary>
    /// Leaves printerDevice null and all three flags false.
    /// </summary>
    protected CashServerDriver()
    {
    }

    public CashServerDriver(IPrinterDevice printerDevice)
    {
      this.printerDevice = printerDevice;
    }

    public IPrinterDevice PrinterDevice
    {
      get { return printerDevice; }
      set { printerDevice = value; }
    }

    public bool EmulateDayShift
    {
      get { return emulateDayShift; }
      set { emulateDayShift = value; }
    }

    public bool EmulateFiscalReports
    {
      get { return emulateFiscalReports; }
      set { emulateFiscalReports = value; }
    }

    public bool EmulateFiscalCheques
    {
      get { return emulateFiscalCheques; }
      set { emulateFiscalCheques = value; }
    }
  }
}
