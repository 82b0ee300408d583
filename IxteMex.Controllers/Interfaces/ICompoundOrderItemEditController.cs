/*
 * Declares a disposable controller that exposes its compound order item edit model through a
 * get-only property.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;

namespace IxteMex.Controllers.Interfaces
{
    public interface ICompoundOrderItemEditController : IDisposable
    {
        ICompoundOrderItemEditModel Model { get; }
    }
}
