using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Абстрактный класс, представляющий обработчик для документов "списания со склада".
  /// Обработчики, наследующие от данного абстрактного класса, имеют смысл только для
  /// документов, связанных со складом.
  /// </summary>
  [DataClass("AbstractWriteoffDocumentProcessor")]
  public abstract class AbstractWriteoffDocumentProcessor : AbstractStoreDocumentProcessor
  {
  }
}
