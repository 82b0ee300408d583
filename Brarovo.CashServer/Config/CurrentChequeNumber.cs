using System.Xml;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Config {
  /// <summary>
  /// Настройки текущего номера чека для типа оплаты.
  /// </summary>
  [XmlRoot("CurrentChequeNumber")]
  public sealed class CurrentChequeNumber {
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor. ChequeNumber then stays 0, the same
    /// as with the other constructor.
    /// </summary>
    public CurrentChequeNumber() {
    }
    /// <summary>
    /// Создает настройку с нулевым номером чека.
    /// </summary>
    /// <param name="paymentTypeId">Id типа оплаты.</param>
    /// <param name="paymentTypeName">Имя типа оплаты.</param>
    public CurrentChequeNumber(System.Guid paymentTypeId, string paymentTypeName) {
      PaymentTypeId = paymentTypeId;
      PaymentTypeName = paymentTypeName;
      ChequeNumber = 0;
    }
    /// <summary>
    /// These element names form the stored XML. Renaming them stops existing files from loading
    /// these values.
    /// </summary>
    [XmlElement("PaymentTypeId")]
    public System.Guid PaymentTypeId { get; set; }
    [XmlElement("PaymentTypeName")]
    public string PaymentTypeName { get; set; }
    [XmlElement("ChequeNumber")]
    public int ChequeNumber { get; set; }
  }
}
