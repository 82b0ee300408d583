/*
 * Members shared by product tree nodes, which both group and product models extend: deletion flag,
 * position, parent group, brushes for colors, plain and localized names, and an image.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
  public interface IProductTreeNodeModel: IBaseMenuTreeNodeModel
    {
        /// <summary>
        /// Удален ли узел
        /// </summary>
        bool Deleted { get; }

        int Position { get; }

        IProductGroupModel Parent { get; }

        Brush BackColor { get; }

        Brush FrontColor { get; }

        string Name { get; }

        string LocalizedName { get; }

        BitmapImage Image { get; }
    }
}
