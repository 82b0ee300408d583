using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Cheque printer driver with an option for sending fiscal shift data externally.
  /// </summary>
  [DataClass("AlposAf01Driver")]
  public class AlposAf01Driver : ChequePrinterDriver
  {
    #region Отправка данных во внешнюю учётную систему 

    /// <summary>
    /// Whether to send fiscal shift information to the external accounting system (using emulation) or not
    /// </summary>
    [HasDefaultValue]
    private bool uploadExternalDataInMainCash = true;

    public bool UploadExternalDataInMainCash
    {
      get { return uploadExternalDataInMainCash; }

      set { uploadExternalDataInMainCash = value; }
    }
    #endregion
  }
}
