/*
 * Marks an order item that reports whether it is printed.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPrintedOrderItem
    {
        bool IsPrinted { get; }
    }
}
