using System;
using System.Reactive;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  /// <summary>
  /// Filter for product tree nodes.
  /// </summary>
  public interface IProductTreeFilter
  {
    /// <summary>
    /// Возвращает true, если node удовлетворяет условиям фильтра. В противном случае false
    /// </summary>
    /// <param name="node">Проверяемый узел дерева продуктов</param>
    /// <returns>Признак, удовлетворяет ли node условиям фильра</returns>
    bool Check(IProductTreeNodeModel node);

    /// <summary>
    /// Сообщает о том, что надо провести переотбор
    /// </summary>
    IObservable<Unit> RefilterNotifications { get; }
  }
}
