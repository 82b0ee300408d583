/*
 * Describes one choice for filtering orders by service type: a display Title and the
 * OrderServiceTypes Key it stands for. Both are held as dependency properties registered through
 * the shared helper, so bound views see changes to them. The class is disposable through its model
 * base.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.DependencyTracking;

namespace IxteMex.Model.CurrentOrders
{
    internal class OrderServiceFilterOption : DisposableModelBase<OrderServiceFilterOption>, IOrderServiceFilterOption
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyPropertyHelper<OrderServiceFilterOption>.Register(o => o.Title);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Key is registered the same way as Title, with no explicit default or change callback.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyPropertyHelper<OrderServiceFilterOption>.Register(o => o.Key);

        public OrderServiceTypes Key
        {
            get { return (OrderServiceTypes)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }
    }
}
