/*
 * Declares WPF attached properties and the change callbacks that give some of them behaviour. Most
 * of the properties only store a value on the element, for templates or other code to read. A few
 * react when their value changes. Focusable binds an element's focus and read-only state to a
 * configuration flag. The paging properties wire a button's Click to a scroll target. RtfText
 * loads RTF into a RichTextBox, BindableSource pushes a Uri into a WebBrowser, and
 * NotifyOnControlCreated raises a framework event. Each paging callback subscribes a shared static
 * handler, and that handler reads the target back from the clicked button at click time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.Behaviors;
using IxteMex.Common.Ui.ValueConverters;

namespace IxteMex.Common.Ui.AttachedServices
{
    /// <summary>
    /// Static holder for the attached properties. WPF finds each one through its public static
    /// ...Property field and a matching Get/Set pair, so every accessor name has to match the
    /// string passed to RegisterAttached.
    /// </summary>
    public static class AdditionalProps
    {
        /// <summary>
        /// Only RtfTextChanged uses this logger, to record RTF that fails to load.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof (AdditionalProps));
        /// <summary>
        /// A single converter instance, reused by every IsReadOnly binding that FocusableChanged
        /// creates.
        /// </summary>
        private static readonly EqualToParameterToBoolConverter equalToParameterToBoolConverter = new EqualToParameterToBoolConverter();

        /// <summary>
        /// AdditionalContent and the other properties registered without a callback only hold a
        /// value. Any effect they have comes from templates or code that read them.
        /// </summary>
        public static readonly DependencyProperty AdditionalContentProperty = DependencyProperty.RegisterAttached("AdditionalContent", typeof(object), typeof(AdditionalProps), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached("Title", typeof(string), typeof(AdditionalProps), new PropertyMetadata(null));
        public static readonly DependencyProperty MessageProperty = DependencyProperty.RegisterAttached("Message", typeof(string), typeof(AdditionalProps), new PropertyMetadata(null));
        /// <summary>
        /// Uppercase defaults to true, so an element that never sets it reads true rather than
        /// false.
        /// </summary>
        public static readonly DependencyProperty UppercaseProperty = DependencyProperty.RegisterAttached("Uppercase", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(true));
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.RegisterAttached("Symbol", typeof(object), typeof(AdditionalProps), new PropertyMetadata(null));
        /// <summary>
        /// SymbolFontSize defaults to 0.0, not to the element's own font size.
        /// </summary>
        public static readonly DependencyProperty SymbolFontSizeProperty = DependencyProperty.RegisterAttached("SymbolFontSize", typeof(double), typeof(AdditionalProps), new PropertyMetadata(0.0));
        /// <summary>
        /// AdditionalContentVisibility defaults to Visible, and TextAlignment on the next line
        /// defaults to Center.
        /// </summary>
        public static readonly DependencyProperty AdditionalContentVisibilityProperty = DependencyProperty.RegisterAttached("AdditionalContentVisibility", typeof(Visibility), typeof(AdditionalProps), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.RegisterAttached("TextAlignment", typeof(TextAlignment), typeof(AdditionalProps), new PropertyMetadata(TextAlignment.Center));
        /// <summary>
        /// This is a separate property from UIElement.Focusable; FocusableChanged drives the
        /// built-in one through a binding. The default is false, so the callback first runs when
        /// the value is set to true.
        /// </summary>
        public static readonly DependencyProperty FocusableProperty = DependencyProperty.RegisterAttached("Focusable", typeof (bool), typeof (AdditionalProps), new PropertyMetadata(false, FocusableChanged));
        /// <summary>
        /// The callback runs whenever the stored value changes, whatever the new value is.
        /// </summary>
        public static readonly DependencyProperty NotifyOnControlCreatedProperty = DependencyProperty.RegisterAttached("NotifyOnControlCreated", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false, NotifyOnControlCreatedChanged));
        /// <summary>
        /// The four paging properties are typed IScrollInfo, so WPF rejects any value that does not
        /// implement it. The handlers call IScrollInfo's own paging and line methods.
        /// </summary>
        public static readonly DependencyProperty PageLeftForProperty = DependencyProperty.RegisterAttached("PageLeftFor", typeof(IScrollInfo), typeof(AdditionalProps), new PropertyMetadata(null, OnPageLeftForChanged));
        public static readonly DependencyProperty PageRightForProperty = DependencyProperty.RegisterAttached("PageRightFor", typeof(IScrollInfo), typeof(AdditionalProps), new PropertyMetadata(null, OnPageRightForChanged));
        public static readonly DependencyProperty PageUpForProperty = DependencyProperty.RegisterAttached("PageUpFor", typeof(IScrollInfo), typeof(AdditionalProps), new PropertyMetadata(null, OnPageUpForChanged));
        public static readonly DependencyProperty PageDownForProperty = DependencyProperty.RegisterAttached("PageDownFor", typeof(IScrollInfo), typeof(AdditionalProps), new PropertyMetadata(null, OnPageDownForChanged));
        /// <summary>
        /// These two take a ScrollViewer and call ScrollViewer.PageUp/PageDown directly. They
        /// ignore ScrollPerLine.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerPageUpForProperty = DependencyProperty.RegisterAttached("ScrollViewerPageUpFor", typeof(ScrollViewer), typeof(AdditionalProps), new PropertyMetadata(null, OnScrollViewerPageUpForChanged));
        public static readonly DependencyProperty ScrollViewerPageDownForProperty = DependencyProperty.RegisterAttached("ScrollViewerPageDownFor", typeof(ScrollViewer), typeof(AdditionalProps), new PropertyMetadata(null, OnScrollViewerPageDownForChanged));
        /// <summary>
        /// ArrowDirection defaults to LeftToRight and has no callback.
        /// </summary>
        public static readonly DependencyProperty ArrowDirectionProperty = DependencyProperty.RegisterAttached("ArrowDirection", typeof(FlowDirection), typeof(AdditionalProps), new PropertyMetadata(FlowDirection.LeftToRight));
        public static readonly DependencyProperty IgnoreLayoutTransformProperty = DependencyProperty.RegisterAttached("IgnoreLayoutTransform", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false));
        public static readonly DependencyProperty IsDisabledOnUiProperty = DependencyProperty.RegisterAttached("IsDisabledOnUi", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false));
        /// <summary>
        /// The callback reloads the whole RichTextBox document each time the stored string changes.
        /// </summary>
        public static readonly DependencyProperty RtfTextProperty = DependencyProperty.RegisterAttached("RtfText", typeof(string), typeof(AdditionalProps), new PropertyMetadata(null, RtfTextChanged));
        public static readonly DependencyProperty HandleOnClickProperty = DependencyProperty.RegisterAttached("HandleOnClick", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false));
        public static readonly DependencyProperty ContentTransformProperty = DependencyProperty.RegisterAttached("ContentTransform", typeof(Transform), typeof(AdditionalProps), new PropertyMetadata(null));
        /// <summary>
        /// This property lets a binding drive WebBrowser.Source, which is a plain CLR property and
        /// cannot be a binding target itself.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(Uri), typeof(AdditionalProps), new PropertyMetadata(null, OnBindableSourceChanged));
        public static readonly DependencyProperty WrapTitleProperty = DependencyProperty.RegisterAttached("WrapTitle", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false));
        /// <summary>
        /// The change callback belongs to DragScrollBehavior, so that class decides what enabling
        /// or disabling this property does.
        /// </summary>
        public static readonly DependencyProperty AllowDragScrollingProperty = DependencyProperty.RegisterAttached("AllowDragScrolling", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false, DragScrollBehavior.OnAllowDragScrollingChanged));
        /// <summary>
        /// Registered with Inherits, so a value set on an ancestor flows down to descendants that
        /// do not set it themselves.
        /// </summary>
        public static readonly DependencyProperty PreventDragScrolClickHandlingProperty = DependencyProperty.RegisterAttached("PreventDragScrolClickHandling", typeof(bool), typeof(AdditionalProps), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty OverridedEditableTextProperty = DependencyProperty.RegisterAttached("OverridedEditableText", typeof(string), typeof(AdditionalProps), new PropertyMetadata(null));
        /// <summary>
        /// Inherited like the property above. The PageUp and PageDown handlers read it from the
        /// clicked button, so setting it on a container switches every paging button inside that
        /// container to line steps.
        /// </summary>
        public static readonly DependencyProperty ScrollPerLineProperty = DependencyProperty.RegisterAttached("ScrollPerLine", typeof(bool), typeof(AdditionalProps), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// IsCanSaveWithoutChanges defaults to true, unlike most bool properties here, which
        /// default to false.
        /// </summary>
        public static readonly DependencyProperty IsCanSaveWithoutChangesProperty = DependencyProperty.RegisterAttached("IsCanSaveWithoutChanges", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(true));
        /// <summary>
        /// TripleClickTextBoxBehavior owns the change callback, in the same way DragScrollBehavior
        /// does for AllowDragScrolling.
        /// </summary>
        public static readonly DependencyProperty TripleClickSelectAllProperty = DependencyProperty.RegisterAttached("TripleClickSelectAll", typeof(bool), typeof(AdditionalProps), new PropertyMetadata(false, TripleClickTextBoxBehavior.OnTripleClickSelectAllChanged));

        /// <summary>
        /// Setting the property to true adds one-way bindings from the config flag to Focusable
        /// and, for text boxes, to IsReadOnly. Setting it to false removes them again.
        /// </summary>
        private static void FocusableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This is a hard cast, so attaching the property to a DependencyObject that is not a
            // UIElement throws InvalidCastException.
            var element = (UIElement) d;
            // Elements that are not text boxes get null here, and the read-only binding is skipped
            // for them.
            var textBoxBase = d as TextBoxBase;
            if ((bool) e.NewValue)
            {
                // Focusable follows Config.UseHardwareKeyboard on ServiceFactory.Instance. The
                // path is resolved at run time, so a wrong path shows up as a binding error rather
                // than an exception.
                BindingOperations.SetBinding(
                    element,
                    UIElement.FocusableProperty,
                    new Binding
                    {
                        Source = ServiceFactory.Instance,
                        Path = new PropertyPath("Config.UseHardwareKeyboard"),
                        Mode = BindingMode.OneWay
                    });
                
                // IsReadOnly follows the same config flag, passed through the shared converter
                // with false as the parameter.
                if (textBoxBase != null)
                    BindingOperations.SetBinding(
                        textBoxBase,
                        TextBoxBase.IsReadOnlyProperty,
                        new Binding
                        {
                            Source = ServiceFactory.Instance,
                            Path = new PropertyPath("Config.UseHardwareKeyboard"),
                            Mode = BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Converter = equalToParameterToBoolConverter,
                            ConverterParameter = false
                        });
            }
            else
            {
                // ClearBinding also clears the local value, so Focusable falls back to its style
                // or default value rather than keeping the last bound value.
                BindingOperations.ClearBinding(element, UIElement.FocusableProperty);
                if (textBoxBase != null)
                    BindingOperations.ClearBinding(textBoxBase, TextBoxBase.IsReadOnlyProperty);
            }
        }

        /// <summary>
        /// Hands the element to MvcFramework.Events on every value change, including a change back
        /// to false.
        /// </summary>
        private static void NotifyOnControlCreatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvcFramework.Events.OnControlInsideTemplateCreated(d);
        }

        /// <summary>
        /// Moves the Click subscription as the target changes. The old handler is removed before
        /// the new one is added, so going from one target to another still leaves a single
        /// subscription, and setting null only unsubscribes. The three paging callbacks below
        /// follow the same pattern.
        /// </summary>
        private static void OnPageLeftForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This is a hard cast, so the paging properties only work on ButtonBase elements;
            // anything else throws InvalidCastException.
            var buttonBase = (ButtonBase) d;
            var oldValue = e.OldValue as IScrollInfo;
            // Removing first keeps the handler from being attached twice to the same button.
            if (oldValue != null)
                buttonBase.Click -= PageLeft;
            var newValue = e.NewValue as IScrollInfo;
            if (newValue != null)
                buttonBase.Click += PageLeft;
        }

        /// <summary>
        /// The handler is shared by all buttons, so it reads the target from the sender on each
        /// click. The handler is only subscribed while the target is non-null.
        /// </summary>
        private static void PageLeft(object sender, RoutedEventArgs routedEventArgs)
        {
            GetPageLeftFor((ButtonBase) sender).PageLeft();
        }

        /// <summary>
        /// Same wiring as OnPageLeftForChanged, for horizontal paging to the right.
        /// </summary>
        private static void OnPageRightForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase) d;
            var oldValue = e.OldValue as IScrollInfo;
            if (oldValue != null)
                buttonBase.Click -= PageRight;
            var newValue = e.NewValue as IScrollInfo;
            if (newValue != null)
                buttonBase.Click += PageRight;
        }

        /// <summary>
        /// Calls PageRight on the button's current target. Unlike PageUp and PageDown, it ignores
        /// ScrollPerLine.
        /// </summary>
        private static void PageRight(object sender, RoutedEventArgs routedEventArgs)
        {
            GetPageRightFor((ButtonBase) sender).PageRight();
        }

        /// <summary>
        /// Same add-after-remove wiring, for PageUp.
        /// </summary>
        private static void OnPageUpForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;
            var oldValue = e.OldValue as IScrollInfo;
            if (oldValue != null)
                buttonBase.Click -= PageUp;
            var newValue = e.NewValue as IScrollInfo;
            if (newValue != null)
                buttonBase.Click += PageUp;
        }

        /// <summary>
        /// Scrolls either one line or one page, depending on the ScrollPerLine value the button
        /// sees.
        /// </summary>
        private static void PageUp(object sender, RoutedEventArgs routedEventArgs)
        {
            var button = (ButtonBase) sender;
            // For example, if ScrollPerLine is true on an ancestor panel, a button inside it
            // inherits true and calls LineUp; without that setting it calls PageUp.
            if (GetScrollPerLine(button))
                GetPageUpFor(button).LineUp();
            else
                GetPageUpFor(button).PageUp();
        }

        /// <summary>
        /// Same add-after-remove wiring, for PageDown.
        /// </summary>
        private static void OnPageDownForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;
            var oldValue = e.OldValue as IScrollInfo;
            if (oldValue != null)
                buttonBase.Click -= PageDown;
            var newValue = e.NewValue as IScrollInfo;
            if (newValue != null)
                buttonBase.Click += PageDown;
        }

        /// <summary>
        /// This is the downward twin of PageUp; ScrollPerLine chooses between LineDown and
        /// PageDown.
        /// </summary>
        private static void PageDown(object sender, RoutedEventArgs routedEventArgs)
        {
            var button = (ButtonBase)sender;
            if (GetScrollPerLine(button))
                GetPageDownFor(button).LineDown();
            else
                GetPageDownFor(button).PageDown();
        }

        /// <summary>
        /// Uses the same wiring pattern as the IScrollInfo properties, but is typed to
        /// ScrollViewer.
        /// </summary>
        private static void OnScrollViewerPageUpForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;
            var oldValue = e.OldValue as ScrollViewer;
            if (oldValue != null)
                buttonBase.Click -= ScrollViewerPageUp;
            var newValue = e.NewValue as ScrollViewer;
            if (newValue != null)
                buttonBase.Click += ScrollViewerPageUp;
        }

        /// <summary>
        /// Always pages, whatever ScrollPerLine is set to.
        /// </summary>
        private static void ScrollViewerPageUp(object sender, RoutedEventArgs routedEventArgs)
        {
            GetScrollViewerPageUpFor((ButtonBase) sender).PageUp();
        }

        /// <summary>
        /// Same wiring as OnScrollViewerPageUpForChanged, for paging down.
        /// </summary>
        private static void OnScrollViewerPageDownForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;
            var oldValue = e.OldValue as ScrollViewer;
            if (oldValue != null)
                buttonBase.Click -= ScrollViewerPageDown;
            var newValue = e.NewValue as ScrollViewer;
            if (newValue != null)
                buttonBase.Click += ScrollViewerPageDown;
        }

        /// <summary>
        /// Always pages down by one page on the current ScrollViewer.
        /// </summary>
        private static void ScrollViewerPageDown(object sender, RoutedEventArgs routedEventArgs)
        {
            GetScrollViewerPageDownFor((ButtonBase) sender).PageDown();
        }

        /// <summary>
        /// Turns the new string into a UTF-8 byte stream and loads it as RTF over the whole
        /// document, which replaces the existing content.
        /// </summary>
        private static void RtfTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This string is the same value as DataFormats.Rtf, which TextRange.Load accepts.
            const string rtfFormat = "Rich Text Format";
            var rtfControl = (RichTextBox)d;
            // The property is typed string, so the result is either that string or null.
            var data = e.NewValue as string;
            // A null value is replaced by an empty string before encoding, so the stream is never
            // built from null.
            using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(data ?? string.Empty)))
            {
                // This range spans from ContentStart to ContentEnd, so the load replaces every
                // block in the document rather than inserting text.
                var textRange = new TextRange(rtfControl.Document.ContentStart, rtfControl.Document.ContentEnd);
                try
                {
                    // Load parses the stream in the given data format.
                    textRange.Load(stream, rtfFormat);
                }
                catch (ArgumentException ex)
                {
                    // Only ArgumentException is caught. It is logged together with the offending
                    // string, and any other exception propagates to the caller of SetValue.
                    Log.Error($"Could not load data '{data}'.", ex);
                }
            }
        }

        /// <summary>
        /// Copies the new Uri into WebBrowser.Source; a null value is copied through as null. The
        /// hard cast means this property only works on WebBrowser.
        /// </summary>
        private static void OnBindableSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WebBrowser)d).Source = e.NewValue as Uri;
        }

        /// <summary>
        /// Every accessor below throws ArgumentNullException for a null element. The accessor's
        /// parameter type limits where the property can be attached from code and XAML.
        /// </summary>
        public static object GetAdditionalContent(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return element.GetValue(AdditionalContentProperty);
        }

        /// <summary>
        /// Stores any object, with no type check beyond object.
        /// </summary>
        public static void SetAdditionalContent(FrameworkElement element, object value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(AdditionalContentProperty, value);
        }

        /// <summary>
        /// Returns null when Title has never been set, which is the registered default.
        /// </summary>
        public static string GetTitle(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (string)element.GetValue(TitleProperty);
        }

        public static void SetTitle(FrameworkElement element, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Returns null when Message has never been set.
        /// </summary>
        public static string GetMessage(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (string)element.GetValue(MessageProperty);
        }

        public static void SetMessage(FrameworkElement element, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(MessageProperty, value);
        }

        /// <summary>
        /// Returns true for elements that never set Uppercase.
        /// </summary>
        public static bool GetUppercase(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool) element.GetValue(UppercaseProperty);
        }

        public static void SetUppercase(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // The bool passes through ToBoxedBool before it is stored. The other bool setters here
            // do the same.
            element.SetValue(UppercaseProperty, value.ToBoxedBool());
        }

        public static object GetSymbol(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return element.GetValue(SymbolProperty);
        }

        public static void SetSymbol(FrameworkElement element, object value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(SymbolProperty, value);
        }

        /// <summary>
        /// Returns 0.0 unless a size has been set.
        /// </summary>
        public static double GetSymbolFontSize(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (double)element.GetValue(SymbolFontSizeProperty);
        }

        public static void SetSymbolFontSize(FrameworkElement element, double value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(SymbolFontSizeProperty, value);
        }

        /// <summary>
        /// Returns Visible unless the value has been set otherwise.
        /// </summary>
        public static Visibility GetAdditionalContentVisibility(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (Visibility)element.GetValue(AdditionalContentVisibilityProperty);
        }

        public static void SetAdditionalContentVisibility(FrameworkElement element, Visibility value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(AdditionalContentVisibilityProperty, value);
        }

        /// <summary>
        /// Returns Center unless the value has been set otherwise.
        /// </summary>
        public static TextAlignment GetTextAlignment(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (TextAlignment)element.GetValue(TextAlignmentProperty);
        }

        public static void SetTextAlignment(FrameworkElement element, TextAlignment value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// Reads the attached flag itself, not the element's bound UIElement.Focusable value.
        /// </summary>
        public static bool GetFocusable(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(FocusableProperty);
        }

        /// <summary>
        /// Changing the value runs FocusableChanged, which adds or removes the config bindings.
        /// </summary>
        public static void SetFocusable(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(FocusableProperty, value.ToBoxedBool());
        }

        public static bool GetNotifyOnControlCreated(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(NotifyOnControlCreatedProperty);
        }

        /// <summary>
        /// Changing the value runs NotifyOnControlCreatedChanged.
        /// </summary>
        public static void SetNotifyOnControlCreated(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(NotifyOnControlCreatedProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Returns null when no target is set; PageLeft is only subscribed while this value is
        /// non-null.
        /// </summary>
        public static IScrollInfo GetPageLeftFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (IScrollInfo)element.GetValue(PageLeftForProperty);
        }

        /// <summary>
        /// Setting a value here moves the Click subscription through OnPageLeftForChanged.
        /// </summary>
        public static void SetPageLeftFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(PageLeftForProperty, value);
        }

        /// <summary>
        /// Read by PageRight on each click.
        /// </summary>
        public static IScrollInfo GetPageRightFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (IScrollInfo)element.GetValue(PageRightForProperty);
        }

        /// <summary>
        /// Setting a value here moves the Click subscription through OnPageRightForChanged.
        /// </summary>
        public static void SetPageRightFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(PageRightForProperty, value);
        }

        /// <summary>
        /// Read by PageUp on each click, after ScrollPerLine has been checked.
        /// </summary>
        public static IScrollInfo GetPageUpFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (IScrollInfo)element.GetValue(PageUpForProperty);
        }

        /// <summary>
        /// Setting a value here moves the Click subscription through OnPageUpForChanged.
        /// </summary>
        public static void SetPageUpFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(PageUpForProperty, value);
        }

        /// <summary>
        /// Read by PageDown on each click.
        /// </summary>
        public static IScrollInfo GetPageDownFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (IScrollInfo)element.GetValue(PageDownForProperty);
        }

        /// <summary>
        /// Setting a value here moves the Click subscription through OnPageDownForChanged.
        /// </summary>
        public static void SetPageDownFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(PageDownForProperty, value);
        }

        /// <summary>
        /// Read by ScrollViewerPageUp on each click.
        /// </summary>
        public static ScrollViewer GetScrollViewerPageUpFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (ScrollViewer)element.GetValue(ScrollViewerPageUpForProperty);
        }

        /// <summary>
        /// Setting a value here moves the Click subscription through
        /// OnScrollViewerPageUpForChanged.
        /// </summary>
        public static void SetScrollViewerPageUpFor(ButtonBase element, ScrollViewer value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(ScrollViewerPageUpForProperty, value);
        }

        /// <summary>
        /// Read by ScrollViewerPageDown on each click.
        /// </summary>
        public static ScrollViewer GetScrollViewerPageDownFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (ScrollViewer)element.GetValue(ScrollViewerPageDownForProperty);
        }

        /// <summary>
        /// Setting a value here moves the Click subscription through
        /// OnScrollViewerPageDownForChanged.
        /// </summary>
        public static void SetScrollViewerPageDownFor(ButtonBase element, ScrollViewer value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(ScrollViewerPageDownForProperty, value);
        }

        /// <summary>
        /// Returns LeftToRight unless the value has been set; nothing in this class reacts to it.
        /// </summary>
        public static FlowDirection GetArrowDirection(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (FlowDirection)element.GetValue(ArrowDirectionProperty);
        }

        public static void SetArrowDirection(ButtonBase element, FlowDirection value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(ArrowDirectionProperty, value);
        }

        /// <summary>
        /// A stored flag only, with no callback.
        /// </summary>
        public static bool GetIgnoreLayoutTransform(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(IgnoreLayoutTransformProperty);
        }

        public static void SetIgnoreLayoutTransform(ButtonBase element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(IgnoreLayoutTransformProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// A stored flag only; it is separate from any IsSelected property the element may define
        /// itself.
        /// </summary>
        public static bool GetIsSelected(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(IsSelectedProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// A stored flag only; it does not change IsEnabled.
        /// </summary>
        public static bool GetIsDisabledOnUi(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(IsDisabledOnUiProperty);
        }

        public static void SetIsDisabledOnUi(ButtonBase element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(IsDisabledOnUiProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Returns the last string stored in the property. Edits made in the RichTextBox are never
        /// written back to it.
        /// </summary>
        public static string GetRtfText(RichTextBox element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (string)element.GetValue(RtfTextProperty);
        }

        /// <summary>
        /// Storing a different string runs RtfTextChanged, which replaces the document content.
        /// </summary>
        public static void SetRtfText(RichTextBox element, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(RtfTextProperty, value);
        }

        /// <summary>
        /// A stored flag with no callback here; it does not mark any event as handled by itself.
        /// </summary>
        public static bool GetHandleOnClick(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool) element.GetValue(HandleOnClickProperty);
        }

        public static void SetHandleOnClick(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(HandleOnClickProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Returns null unless a Transform has been set.
        /// </summary>
        public static Transform GetContentTransform(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (Transform) element.GetValue(ContentTransformProperty);
        }

        public static void SetContentTransform(FrameworkElement element, Transform value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(ContentTransformProperty, value);
        }

        /// <summary>
        /// Returns the last stored Uri, which may differ from the browser's Source after the user
        /// navigates.
        /// </summary>
        public static Uri GetBindableSource(WebBrowser element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (Uri)element.GetValue(BindableSourceProperty);
        }

        /// <summary>
        /// Storing a new Uri runs OnBindableSourceChanged, which assigns it to the browser.
        /// </summary>
        public static void SetBindableSource(WebBrowser element, Uri value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(BindableSourceProperty, value);
        }

        /// <summary>
        /// Defaults to false and has no callback.
        /// </summary>
        public static bool GetWrapTitle(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(WrapTitleProperty);
        }

        public static void SetWrapTitle(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(WrapTitleProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Takes a DragScrollBehavior rather than a FrameworkElement, so the property is attached
        /// to the behavior object.
        /// </summary>
        public static bool GetAllowDragScrolling(DragScrollBehavior element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool) element.GetValue(AllowDragScrollingProperty);
        }

        /// <summary>
        /// Changing the value runs DragScrollBehavior.OnAllowDragScrollingChanged.
        /// </summary>
        public static void SetAllowDragScrolling(DragScrollBehavior element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(AllowDragScrollingProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Because the property inherits, this can return a value set on an ancestor.
        /// </summary>
        public static bool GetPreventDragScrolClickHandling(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool)element.GetValue(PreventDragScrolClickHandlingProperty);
        }

        /// <summary>
        /// Setting it on a container affects every descendant that does not set its own value.
        /// </summary>
        public static void SetPreventDragScrolClickHandling(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(PreventDragScrolClickHandlingProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Returns null unless a string has been set; there is no callback.
        /// </summary>
        public static string GetOverridedEditableText(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (string) element.GetValue(OverridedEditableTextProperty);
        }

        public static void SetOverridedEditableText(FrameworkElement element, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(OverridedEditableTextProperty, value);
        }

        /// <summary>
        /// The PageUp and PageDown handlers call this with the clicked button, so an inherited
        /// value counts.
        /// </summary>
        public static bool GetScrollPerLine(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool)element.GetValue(ScrollPerLineProperty);
        }

        /// <summary>
        /// Setting true on a panel makes its PageUp and PageDown buttons step by lines.
        /// </summary>
        public static void SetScrollPerLine(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(ScrollPerLineProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Returns true unless the value has been set to false.
        /// </summary>
        public static bool GetIsCanSaveWithoutChanges(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool) element.GetValue(IsCanSaveWithoutChangesProperty);
        }

        public static void SetIsCanSaveWithoutChanges(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(IsCanSaveWithoutChangesProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Like AllowDragScrolling, this is typed to its behavior class rather than to an element.
        /// </summary>
        public static bool GetTripleClickSelectAll(TripleClickTextBoxBehavior element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool)element.GetValue(TripleClickSelectAllProperty);
        }

        /// <summary>
        /// Changing the value runs TripleClickTextBoxBehavior.OnTripleClickSelectAllChanged.
        /// </summary>
        public static void SetTripleClickSelectAll(TripleClickTextBoxBehavior element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(TripleClickSelectAllProperty, value.ToBoxedBool());
        }
    }
}
