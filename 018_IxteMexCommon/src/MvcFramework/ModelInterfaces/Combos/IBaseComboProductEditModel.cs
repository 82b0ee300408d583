using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// Base of combo group editors.
    /// </summary>
    public interface IBaseComboProductEditModel : IComboGroupModel
    {
        IProduct Product { get; }
        /// <summary>
        /// Модель отображения блюда или null, если Product == null
        /// </summary>
        IProductModel ProductModel { get; }

        /// <summary>
        /// Данную модель нельзя редактировать, блюдо замещает скидку
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Checks the group and returns the message to show the user.
        /// </summary>
        string ValidateGroup();
    }
}
