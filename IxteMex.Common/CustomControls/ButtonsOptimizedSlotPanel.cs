/*
 * Builds a template selector for button item models. Items typed as IButtonItemModel get a
 * SurfaceButton with ButtonStyle, and items typed as IToggleButtonItemModel get a
 * SurfaceToggleButtonDisableToggle with ToggleButtonStyle. Both style properties share
 * OnButtonsStyleChanged, so a change to either one rebuilds the whole selector. The result is
 * stored in the read-only ContainerContentTemplateSelector. The selector is built only through
 * that change callback. Until one style changes, the property holds its registered default.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Surface.Presentation.Controls;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Selectors;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Common.CustomControls
{
    public sealed class ButtonsOptimizedSlotPanel : OptimizedSlotPanel
    {
        #region Dependency properties

        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyPropertyHelper<ButtonsOptimizedSlotPanel>.Register(o => o.ButtonStyle, default(Style),
                OnButtonsStyleChanged);

        public static readonly DependencyProperty ToggleButtonStyleProperty =
            DependencyPropertyHelper<ButtonsOptimizedSlotPanel>.Register(o => o.ToggleButtonStyle, default(Style),
                OnButtonsStyleChanged);

        /// <summary>
        /// The key stays private so that only this class can write the selector, while the public
        /// property below exposes it read-only.
        /// </summary>
        private static readonly DependencyPropertyKey ContainerContentTemplateSelectorPropertyKey =
            DependencyPropertyHelper<ButtonsOptimizedSlotPanel>.RegisterReadOnly(o => o.ContainerContentTemplateSelector);

        public static readonly DependencyProperty ContainerContentTemplateSelectorProperty =
            ContainerContentTemplateSelectorPropertyKey.DependencyProperty;

        #endregion Dependency properties

        #region DPChange handler

        /// <summary>
        /// Ignores the old and new values, because the rebuild reads both current styles from the
        /// panel.
        /// </summary>
        private static void OnButtonsStyleChanged(ButtonsOptimizedSlotPanel sender,
            DpChangedEventArgs<Style> b)
        {
            sender.UpdateContainerContentTemplateSelector();
        }

        #endregion DPChange handler

        #region Public properties

        public Style ButtonStyle
        {
            get { return (Style) GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        public Style ToggleButtonStyle
        {
            get { return (Style) GetValue(ToggleButtonStyleProperty); }
            set { SetValue(ToggleButtonStyleProperty, value); }
        }

        public DataTemplateSelector ContainerContentTemplateSelector
        {
            get { return (DataTemplateSelector) GetValue(ContainerContentTemplateSelectorProperty); }
            private set { SetValue(ContainerContentTemplateSelectorPropertyKey, value); }
        }

        #endregion Public properties

        #region Methods

        private void UpdateContainerContentTemplateSelector()
        {
            ContainerContentTemplateSelector = GetItemContainerTemplateSelector();
        }

        /// <summary>
        /// Creates a new selector and a new dictionary on every call, so a change to one style also
        /// rebuilds the other template. Entries are keyed by interface Type. For example, after
        /// ToggleButtonStyle changes, the plain-button entry is rebuilt with the unchanged
        /// ButtonStyle.
        /// </summary>
        private DataTemplateSelector GetItemContainerTemplateSelector()
        {
            var selector = new DictionaryDataTemplateSelector();
            selector.Options = new ResourceDictionary();
            selector.Options.Add(typeof(IButtonItemModel),
                CreateDataTemplate<SurfaceButton>(ButtonStyle));
            selector.Options.Add(typeof(IToggleButtonItemModel),
                CreateDataTemplate<SurfaceToggleButtonDisableToggle>(ToggleButtonStyle));
            return selector;
        }

        /// <summary>
        /// The factory makes a visual tree of one element of type T with the given style applied.
        /// Sealing the template blocks any later changes to it.
        /// </summary>
        private static DataTemplate CreateDataTemplate<T>(Style style) where T : FrameworkElement
        {
            var buttonElementFactory = new FrameworkElementFactory(typeof(T));

            buttonElementFactory.SetValue(FrameworkElement.StyleProperty, style);

            var template = new DataTemplate {VisualTree = buttonElementFactory};
            template.Seal();
            return template;
        }

        #endregion Methods
    }
}
