using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// The saved images the menu tree's pictures come from.
    /// </summary>
    internal static class ProductsImageIdManager
    {
        /// <summary>
        /// The id of each saved image that changed.
        /// </summary>
        public static IObservable<Guid> OnImageChanged => ServiceFactory.Instance.SavedImages.Changes;
    }
}
