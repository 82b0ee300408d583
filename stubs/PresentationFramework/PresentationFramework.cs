// Stand-in for WPF's PresentationFramework (not rebuilt: WPF does not run under Mono). It holds, as
// empty shells with their base types, the PresentationFramework types that the library and its
// stand-ins name, so that their types load under Mono; no WPF application, window or control runs here.
// FrameworkPropertyMetadata is a PropertyMetadata of stubs/WindowsBase (the models' dependency
// properties register with it), with the constructors the models' registrations call.
#pragma warning disable 1591
namespace System.ComponentModel
{
    public abstract class DesignerProperties
    {
        protected DesignerProperties() { }
    }
}

namespace System.Windows
{
    public class Application : global::System.Windows.Threading.DispatcherObject
    {
        public Application() { }

        /// <summary>No WPF application runs here: callers take the current thread's dispatcher.</summary>
        public static Application Current => null;
    }

    public class AttachedPropertyBrowsableForChildrenAttribute : global::System.Attribute
    {
        public AttachedPropertyBrowsableForChildrenAttribute() { }

        public bool IncludeDescendants { get; set; }
    }

    public class DataTemplate : global::System.Windows.FrameworkTemplate
    {
        public DataTemplate() { }
    }

    public class EventSetter : global::System.Windows.SetterBase
    {
        public EventSetter() { }
    }

    public class ExceptionRoutedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public ExceptionRoutedEventArgs() { }
    }

    public class FontSizeConverter : global::System.ComponentModel.TypeConverter
    {
        public FontSizeConverter() { }
    }

    public class FrameworkContentElement : global::System.Windows.ContentElement
    {
        public FrameworkContentElement() { }
    }

    public class FrameworkElement : global::System.Windows.UIElement
    {
        public FrameworkElement() { }
    }

    public class FrameworkElementFactory
    {
        public FrameworkElementFactory() { }
    }

    public class FrameworkPropertyMetadata : global::System.Windows.UIPropertyMetadata
    {
        public FrameworkPropertyMetadata() { }

        public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue) { }

        public FrameworkPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback) { }

        public FrameworkPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : base(defaultValue, propertyChangedCallback, coerceValueCallback) { }

        public FrameworkPropertyMetadata(PropertyChangedCallback propertyChangedCallback) : base(propertyChangedCallback) { }

        public FrameworkPropertyMetadata(PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback) : base(propertyChangedCallback)
        {
            CoerceValueCallback = coerceValueCallback;
        }

        // The options, animation and update-trigger arguments steer layout, binding and animation, none of which runs here.
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags) : base(defaultValue) { }

        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback) { }

        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : base(defaultValue, propertyChangedCallback, coerceValueCallback) { }

        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback, bool isAnimationProhibited)
            : base(defaultValue, propertyChangedCallback, coerceValueCallback) { }

        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback, bool isAnimationProhibited, global::System.Windows.Data.UpdateSourceTrigger defaultUpdateSourceTrigger)
            : base(defaultValue, propertyChangedCallback, coerceValueCallback) { }
    }

    public enum FrameworkPropertyMetadataOptions
    {
    }

    public abstract class FrameworkTemplate : global::System.Windows.Threading.DispatcherObject
    {
        protected FrameworkTemplate() { }
    }

    public struct GridLength
    {
    }

    public enum GridUnitType
    {
    }

    public enum HorizontalAlignment
    {
    }

    public abstract class LogicalTreeHelper
    {
        protected LogicalTreeHelper() { }
    }

    public class PropertyPath
    {
        public PropertyPath() { }
    }

    public class ResourceDictionary
    {
        public ResourceDictionary() { }
    }

    public abstract class SetterBase
    {
        protected SetterBase() { }
    }

    public class SetterBaseCollection : global::System.Collections.ObjectModel.Collection<global::System.Windows.SetterBase>
    {
        public SetterBaseCollection() { }
    }

    public class SizeChangedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public SizeChangedEventArgs() { }
    }

    public delegate void SizeChangedEventHandler(global::System.Object sender, global::System.Windows.SizeChangedEventArgs e);

    public class Style : global::System.Windows.Threading.DispatcherObject
    {
        public Style() { }
    }

    public class TemplatePartAttribute : global::System.Attribute
    {
        public TemplatePartAttribute() { }

        public string Name { get; set; }

        public global::System.Type Type { get; set; }
    }

    public struct Thickness
    {
    }

    public class Window : global::System.Windows.Controls.ContentControl
    {
        public Window() { }
    }
}

namespace System.Windows.Controls
{
    public class Border : global::System.Windows.Controls.Decorator
    {
        public Border() { }
    }

    public class Button : global::System.Windows.Controls.Primitives.ButtonBase
    {
        public Button() { }
    }

    public class Calendar : global::System.Windows.Controls.Control
    {
        public Calendar() { }
    }

    public class CheckBox : global::System.Windows.Controls.Primitives.ToggleButton
    {
        public CheckBox() { }
    }

    public enum ClickMode
    {
    }

    public class ColumnDefinition : global::System.Windows.Controls.DefinitionBase
    {
        public ColumnDefinition() { }
    }

    public class ColumnDefinitionCollection
    {
        public ColumnDefinitionCollection() { }
    }

    public class ContentControl : global::System.Windows.Controls.Control
    {
        public ContentControl() { }
    }

    public class ContentPresenter : global::System.Windows.FrameworkElement
    {
        public ContentPresenter() { }
    }

    public class Control : global::System.Windows.FrameworkElement
    {
        public Control() { }
    }

    public class ControlTemplate : global::System.Windows.FrameworkTemplate
    {
        public ControlTemplate() { }
    }

    public class DataTemplateSelector
    {
        public DataTemplateSelector() { }
    }

    public class Decorator : global::System.Windows.FrameworkElement
    {
        public Decorator() { }
    }

    public abstract class DefinitionBase : global::System.Windows.FrameworkContentElement
    {
        protected DefinitionBase() { }
    }

    public class Grid : global::System.Windows.Controls.Panel
    {
        public Grid() { }
    }

    public class Image : global::System.Windows.FrameworkElement
    {
        public Image() { }
    }

    public class ItemCollection : global::System.Windows.Data.CollectionView
    {
        public ItemCollection() { }
    }

    public class ItemContainerGenerator
    {
        public ItemContainerGenerator() { }
    }

    public class ItemsControl : global::System.Windows.Controls.Control
    {
        public ItemsControl() { }
    }

    public class ItemsPanelTemplate : global::System.Windows.FrameworkTemplate
    {
        public ItemsPanelTemplate() { }
    }

    public class ListBox : global::System.Windows.Controls.Primitives.Selector
    {
        public ListBox() { }
    }

    public class ListBoxItem : global::System.Windows.Controls.ContentControl
    {
        public ListBoxItem() { }
    }

    public class ListView : global::System.Windows.Controls.ListBox
    {
        public ListView() { }
    }

    public class MediaElement : global::System.Windows.FrameworkElement
    {
        public MediaElement() { }
    }

    public enum Orientation
    {
    }

    public abstract class Panel : global::System.Windows.FrameworkElement
    {
        protected Panel() { }
    }

    public class PasswordBox : global::System.Windows.Controls.Control
    {
        public PasswordBox() { }
    }

    public class ProgressBar : global::System.Windows.Controls.Primitives.RangeBase
    {
        public ProgressBar() { }
    }

    public class RadioButton : global::System.Windows.Controls.Primitives.ToggleButton
    {
        public RadioButton() { }
    }

    public class RichTextBox : global::System.Windows.Controls.Primitives.TextBoxBase
    {
        public RichTextBox() { }
    }

    public class RowDefinition : global::System.Windows.Controls.DefinitionBase
    {
        public RowDefinition() { }
    }

    public class RowDefinitionCollection
    {
        public RowDefinitionCollection() { }
    }

    public enum ScrollBarVisibility
    {
    }

    public class ScrollChangedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public ScrollChangedEventArgs() { }
    }

    public delegate void ScrollChangedEventHandler(global::System.Object sender, global::System.Windows.Controls.ScrollChangedEventArgs e);

    public class ScrollContentPresenter : global::System.Windows.Controls.ContentPresenter
    {
        public ScrollContentPresenter() { }
    }

    public class ScrollViewer : global::System.Windows.Controls.ContentControl
    {
        public ScrollViewer() { }
    }

    public class SelectionChangedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public SelectionChangedEventArgs() { }
    }

    public enum SelectionMode
    {
    }

    public class StackPanel : global::System.Windows.Controls.Panel
    {
        public StackPanel() { }
    }

    public class StyleSelector
    {
        public StyleSelector() { }
    }

    public class TextBlock : global::System.Windows.FrameworkElement
    {
        public TextBlock() { }
    }

    public class TextBox : global::System.Windows.Controls.Primitives.TextBoxBase
    {
        public TextBox() { }
    }

    public class TextChangedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public TextChangedEventArgs() { }
    }

    public delegate void TextChangedEventHandler(global::System.Object sender, global::System.Windows.Controls.TextChangedEventArgs e);

    public class UIElementCollection
    {
        public UIElementCollection() { }
    }

    public class UserControl : global::System.Windows.Controls.ContentControl
    {
        public UserControl() { }
    }

    public abstract class VirtualizingPanel : global::System.Windows.Controls.Panel
    {
        protected VirtualizingPanel() { }
    }

    public class VirtualizingStackPanel : global::System.Windows.Controls.VirtualizingPanel
    {
        public VirtualizingStackPanel() { }
    }

    public class WebBrowser : global::System.Windows.Interop.ActiveXHost
    {
        public WebBrowser() { }
    }

    public class WrapPanel : global::System.Windows.Controls.Panel
    {
        public WrapPanel() { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : global::System.Windows.Controls.ContentControl
    {
        protected ButtonBase() { }
    }

    public enum GeneratorDirection
    {
    }

    public struct GeneratorPosition
    {
    }

    public enum GeneratorStatus
    {
    }

    public interface IItemContainerGenerator
    {
    }

    public interface IScrollInfo
    {
    }

    public class ItemsChangedEventArgs : global::System.EventArgs
    {
        public ItemsChangedEventArgs() { }
    }

    public delegate void ItemsChangedEventHandler(global::System.Object sender, global::System.Windows.Controls.Primitives.ItemsChangedEventArgs e);

    public abstract class LayoutInformation
    {
        protected LayoutInformation() { }
    }

    public abstract class RangeBase : global::System.Windows.Controls.Control
    {
        protected RangeBase() { }
    }

    public class RepeatButton : global::System.Windows.Controls.Primitives.ButtonBase
    {
        public RepeatButton() { }
    }

    public class ScrollBar : global::System.Windows.Controls.Primitives.RangeBase
    {
        public ScrollBar() { }
    }

    public abstract class Selector : global::System.Windows.Controls.ItemsControl
    {
        protected Selector() { }
    }

    public abstract class TextBoxBase : global::System.Windows.Controls.Control
    {
        protected TextBoxBase() { }
    }

    public class ToggleButton : global::System.Windows.Controls.Primitives.ButtonBase
    {
        public ToggleButton() { }
    }

    public class UniformGrid : global::System.Windows.Controls.Panel
    {
        public UniformGrid() { }
    }
}

namespace System.Windows.Data
{
    public abstract class Binding : global::System.Windows.Data.BindingBase
    {
        protected Binding() { }
    }

    public abstract class BindingBase : global::System.Windows.Markup.MarkupExtension
    {
        protected BindingBase() { }
    }

    public class BindingExpression : global::System.Windows.Data.BindingExpressionBase
    {
        public BindingExpression() { }
    }

    public abstract class BindingExpressionBase
    {
        protected BindingExpressionBase() { }
    }

    public enum BindingMode
    {
    }

    public abstract class BindingOperations
    {
        protected BindingOperations() { }
    }

    public class CollectionView : global::System.Windows.Threading.DispatcherObject
    {
        public CollectionView() { }
    }

    public class CollectionViewSource : global::System.Windows.DependencyObject
    {
        public CollectionViewSource() { }
    }

    public interface IMultiValueConverter
    {
    }

    public interface IValueConverter
    {
    }

    public class ListCollectionView : global::System.Windows.Data.CollectionView
    {
        public ListCollectionView() { }
    }

    public abstract class PropertyGroupDescription : global::System.ComponentModel.GroupDescription
    {
        protected PropertyGroupDescription() { }
    }

    public abstract class RelativeSource : global::System.Windows.Markup.MarkupExtension
    {
        protected RelativeSource() { }
    }

    public enum RelativeSourceMode
    {
    }

    public enum UpdateSourceTrigger
    {
    }

    public class ValueConversionAttribute : global::System.Attribute
    {
        public ValueConversionAttribute(global::System.Type sourceType, global::System.Type targetType)
        {
            SourceType = sourceType;
            TargetType = targetType;
        }

        public global::System.Type SourceType { get; }

        public global::System.Type TargetType { get; }

        public global::System.Type ParameterType { get; set; }
    }
}

namespace System.Windows.Documents
{
    public class Bold : global::System.Windows.Documents.Span
    {
        public Bold() { }
    }

    public class FlowDocument : global::System.Windows.FrameworkContentElement
    {
        public FlowDocument() { }
    }

    public abstract class Inline : global::System.Windows.Documents.TextElement
    {
        protected Inline() { }
    }

    public class InlineCollection : global::System.Windows.Documents.TextElementCollection<global::System.Windows.Documents.Inline>
    {
        public InlineCollection() { }
    }

    public class Italic : global::System.Windows.Documents.Span
    {
        public Italic() { }
    }

    public class Run : global::System.Windows.Documents.Inline
    {
        public Run() { }
    }

    public class Span : global::System.Windows.Documents.Inline
    {
        public Span() { }
    }

    public abstract class TextElement : global::System.Windows.FrameworkContentElement
    {
        protected TextElement() { }
    }

    public class TextElementCollection<TextElementType>
    {
        public TextElementCollection() { }
    }

    public class TextPointer : global::System.Windows.Documents.ContentPosition
    {
        public TextPointer() { }
    }

    public class TextRange
    {
        public TextRange() { }
    }

    public class Underline : global::System.Windows.Documents.Span
    {
        public Underline() { }
    }
}

namespace System.Windows.Interop
{
    public class ActiveXHost : global::System.Windows.Interop.HwndHost
    {
        public ActiveXHost() { }
    }

    public abstract class HwndHost : global::System.Windows.FrameworkElement
    {
        protected HwndHost() { }
    }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : global::System.Windows.Media.Animation.ParallelTimeline
    {
        public Storyboard() { }
    }
}

namespace System.Windows.Navigation
{
    public delegate void NavigatedEventHandler(global::System.Object sender, global::System.Windows.Navigation.NavigationEventArgs e);

    public class NavigatingCancelEventArgs : global::System.ComponentModel.CancelEventArgs
    {
        public NavigatingCancelEventArgs() { }
    }

    public delegate void NavigatingCancelEventHandler(global::System.Object sender, global::System.Windows.Navigation.NavigatingCancelEventArgs e);

    public class NavigationEventArgs : global::System.EventArgs
    {
        public NavigationEventArgs() { }
    }
}
