/*
 * Common node of the product tree, shared by groups and products. It raises PropertyChanged for
 * binding and has a Guid id, position, parent group, deleted flag, WPF brushes, names and image.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IProductTreeNodeModel : IBaseMenuTreeNodeModel, IEntity, IWithId<Guid>, INotifyPropertyChanged
    {
        Boolean Deleted { get; }
        Int32 Position { get; }
        IProductGroupModel Parent { get; }
        Brush BackColor { get; }
        Brush FrontColor { get; }
        String Name { get; }
        String LocalizedName { get; }
        BitmapImage Image { get; }
    }
}
