/*
 * Base for controllers that show one page view in the main window. The constructor takes the
 * shared view instance for TView from ViewCache and, when the main window has a main panel, styles
 * it from its own resources, adds it to the panel once and collapses every other child so only
 * this page is visible. Dispose runs DisposeCore a single time; DisposeCore collapses the view and
 * drops the controller's reference, but the view stays cached and in the panel for the next
 * controller of the same type.
 */
using System;
using System.Windows.Controls;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.Common;
using Brarovo.Common.Applications;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.MVCFramework
{
    public abstract class PageViewController<TView>: IControllerBase, IDisposable where TView: View, new()
    {
        bool disposed;

        [CanBeNull]
        protected TView View { get; private set; }

        protected PageViewController()
        {
            View = CreateView();
        }

        [NotNull]
        private static TView CreateView()
        {
            var view = ViewCache.Instance.GetView<TView>();

            var window = MainControllerInstance.Instance?.MainWindow;

            var mainPanel = window == null ? null : window.MainPanel;

            // Without a main window or main panel, the view is returned unstyled and not attached.
            if (mainPanel == null)
                return view;

            view.Visibility = System.Windows.Visibility.Visible;
            view.FontFamily = (System.Windows.Media.FontFamily)view.Resources["default_FontFamily"];
            view.Background = (System.Windows.Media.SolidColorBrush)view.Resources["defaultWindowBg"];

            if (!mainPanel.Children.Contains(view))
                mainPanel.Children.Add(view);

            foreach (var child in mainPanel.Children)
            {
                var ui = (System.Windows.UIElement)child;
                if (ui != view)
                    ui.Visibility = System.Windows.Visibility.Collapsed;
            }

            return view;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            DisposeCore();

            disposed = true;
        }

        protected virtual void DisposeCore()
        {
            var view = View;
            view.Visibility = System.Windows.Visibility.Collapsed;
            View = null;
        }

        protected static IModelFactory ModelFactory
        {
            get { return Model.ModelFactoryBase.Instance; }
        }

        protected static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }
    }
}
