/*
 * Marks a model that exposes a single read-only product.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IHasProduct {
        IProduct Product { get; }
    }
}
