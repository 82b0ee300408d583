/*
 * Stores the settings of a cheque printer stub data class: an attached printer device, three
 * emulation flags and an isVirtual flag, all marked HasDefaultValue except the device. Each
 * property reads or writes its field directly, with no checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("ChequePrinterStub")]
  public class ChequePrinterStub : ChequePrinterDriver
  {
    private IPrinterDevice printerDevice;

    [HasDefaultValue]
    private bool emulateDayShift;
    [HasDefaultValue]
    private bool emulateFiscalReports;
    [HasDefaultValue]
    private bool emulateFiscalCheques;
    [HasDefaultValue]
    private bool isVirtual;

    /// <summary>
    /// Leaves printerDevice null and all four flags false.
    /// </summary>
    protected ChequePrinterStub()
    {
    }

    /// <summary>
    /// Only the device is set here; every flag starts false.
    /// </summary>
    public ChequePrinterStub(IPrinterDevice printerDevice)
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

    public bool IsVirtual
    {
      get { return isVirtual; }
      set { isVirtual = value; }
    }
  }
}
