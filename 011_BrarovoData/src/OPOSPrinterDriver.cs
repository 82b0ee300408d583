using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("OPOSPrinterDriver")]
  public class OPOSPrinterDriver : PrinterDriver
  {

    #region OPOS: регулируемые переменные длины строк из драйвера

    /// <summary>
    /// Длина строки начертания 19 для OPOS.
    /// </summary>
    [HasDefaultValue]
    private int oposFont0Width = 19;

    /// <summary>
    /// Длина строки начертания 24 для OPOS.
    /// </summary>
    [HasDefaultValue]
    private int oposFont1Width = 24;

    /// <summary>
    /// Длина строки начертания 48 для OPOS.
    /// </summary>
    [HasDefaultValue]
    private int oposFont2Width = 48;

    /// <summary>
    /// Длина строки начертания 19 для OPOS.
    /// </summary>
    public int OposFont0Width
    {
      get { return oposFont0Width; }

      set { oposFont0Width = value; }
    }

    /// <summary>
    /// Длина строки начертания 24 для OPOS.
    /// </summary>
    public int OposFont1Width
    {
      get { return oposFont1Width; }

      set { oposFont1Width = value; }
    }

    /// <summary>
    /// Длина строки начертания 48 для OPOS.
    /// </summary>
    public int OposFont2Width
    {
      get { return oposFont2Width; }

      set { oposFont2Width = value; }
    }
    #endregion
  }
}
