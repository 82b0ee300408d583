/*
 * Defines WPF attached properties that XAML and code can attach to elements. Many are plain value
 * slots with no logic here; they only hold a value for whatever reads it back. The ones registered
 * with a change callback turn a value into behaviour. Focusable binds focus and read-only state to
 * a configuration flag. The paging properties subscribe a button's Click to a scroll target.
 * RtfText and BindableSource push their value into a RichTextBox document or a WebBrowser.
 * NotifyOnControlCreated and FixScrollBarBug pass the element to other classes. Every property has
 * a static Get and Set accessor that throws on a null element.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

using log4net;

using Microsoft.Surface.Presentation.Controls;

using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Behaviors;
using IxteMex.Common.Extensions;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.ValueConverters;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Holds only static registrations and callbacks, so all state lives on the elements
    /// themselves. A callback runs only when an element's stored value changes; setting a property
    /// to its registered default on a fresh element triggers nothing.
    /// </summary>
    public static class AdditionalProps
    {
        /// <summary>
        /// Used only by RtfTextChanged, to record RTF text that failed to load.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(AdditionalProps));
        /// <summary>
        /// One converter instance is reused by every IsReadOnly binding created in
        /// FocusableChanged, rather than built per text box.
        /// </summary>
        private static readonly EqualToParameterToBoolConverter equalToParameterToBoolConverter = new EqualToParameterToBoolConverter();

        /// <summary>
        /// Holds any object with no change callback; nothing in this class reads it back. It
        /// defaults to null when never set.
        /// </summary>
        public static readonly DependencyProperty AdditionalContentProperty =
            DependencyProperty.RegisterAttached("AdditionalContent",
                                                typeof(object),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Every accessor pair follows this shape: a null element throws ArgumentNullException, and
        /// otherwise the call goes straight to GetValue or SetValue. The parameter type limits
        /// which elements callers can pass through the accessor.
        /// </summary>
        public static object GetAdditionalContent(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return element.GetValue(AdditionalContentProperty);
        }

        public static void SetAdditionalContent(FrameworkElement element, Object value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(AdditionalContentProperty, value);
        }

        /// <summary>
        /// Typed as string, so the getter's cast cannot fail, and an unset element yields null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.RegisterAttached("Title",
                                                typeof(string),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null));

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
        /// Stored as object, so text, an element or any other value is accepted without conversion.
        /// </summary>
        public static readonly DependencyProperty SymbolProperty =
            DependencyProperty.RegisterAttached("Symbol",
                                                typeof(object),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null));

        public static object GetSymbol(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return element.GetValue(SymbolProperty);
        }

        public static void SetSymbol(FrameworkElement element, Object value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(SymbolProperty, value);
        }

        /// <summary>
        /// The default is written as 0.0 because a PropertyMetadata default must match the
        /// registered type exactly; an int literal 0 would make registration throw at type
        /// initialization.
        /// </summary>
        public static readonly DependencyProperty SymbolFontSizeProperty =
            DependencyProperty.RegisterAttached("SymbolFontSize",
                                                typeof(double),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(0.0));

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
        /// Defaults to Visible, so an element that never sets it reads back Visible rather than
        /// Collapsed or Hidden.
        /// </summary>
        public static readonly DependencyProperty AdditionalContentVisibilityProperty =
            DependencyProperty.RegisterAttached("AdditionalContentVisibility",
                                                typeof(Visibility),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(Visibility.Visible));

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
        /// Defaults to TextAlignment.Center, not the Left that TextBlock uses, for any element that
        /// leaves it unset.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.RegisterAttached("TextAlignment",
                                                typeof(TextAlignment),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(TextAlignment.Center));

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
        /// This flag is a switch, separate from UIElement.Focusable. Turning it on makes the
        /// element's real Focusable (and a text box's IsReadOnly) follow a configuration value.
        /// Because the default is false, setting false on a fresh element never reaches the
        /// callback.
        /// </summary>
        public static readonly DependencyProperty FocusableProperty =
            DependencyProperty.RegisterAttached("Focusable",
                                                typeof(bool),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(false, FocusableChanged));

        public static bool GetFocusable(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool)element.GetValue(FocusableProperty);
        }

        /// <summary>
        /// Writes the result of the ToBoxedBool extension rather than the raw bool. The same
        /// pattern appears in every bool setter below.
        /// </summary>
        public static void SetFocusable(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(FocusableProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Casts d to UIElement unconditionally, so setting this property through SetValue on a
        /// non-UIElement DependencyObject throws InvalidCastException here. The TextBoxBase check
        /// uses 'as', so other elements only get the focus binding.
        /// </summary>
        private static void FocusableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement uiElement = (UIElement) d;
            TextBoxBase textBox = d as TextBoxBase;
            // NewValue is the attached flag, not the configuration value. True installs the
            // bindings and false removes them, so toggling true, false, true leaves exactly one
            // binding on each property.
            if ((bool)e.NewValue)
            {
                // Binds the built-in Focusable one-way to Config.UseHardwareKeyboard on the
                // ServiceFactory.Instance object. Later changes to that value flow into Focusable
                // as long as the source raises change notification. If the path does not resolve,
                // WPF reports a binding error and the target keeps its fallback value rather than
                // throwing.
                BindingOperations.SetBinding(uiElement, UIElement.FocusableProperty, new Binding
                {
                    Source = ServiceFactory.Instance,
                    Path = new PropertyPath("Config.UseHardwareKeyboard"),
                    Mode = BindingMode.OneWay
                });

                // Only TextBoxBase descendants (TextBox, RichTextBox) have IsReadOnly, so other
                // elements skip this second binding.
                if (textBox != null)
                {
                    // Reads the same configuration path but passes it through the shared converter
                    // with false as the parameter. The text box's read-only state is therefore
                    // derived from that comparison rather than copied from the flag.
                    BindingOperations.SetBinding(textBox, TextBoxBase.IsReadOnlyProperty, new Binding
                    {
                        Source = ServiceFactory.Instance,
                        Path = new PropertyPath("Config.UseHardwareKeyboard"),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = equalToParameterToBoolConverter,
                        ConverterParameter = false
                    });
                }
            }
            else
            {
                // ClearBinding removes the local binding, so Focusable and IsReadOnly fall back to
                // whatever a style or the default supplies, not to their last bound values.
                BindingOperations.ClearBinding(uiElement, UIElement.FocusableProperty);
                if (textBox != null)
                    BindingOperations.ClearBinding(textBox, TextBoxBase.IsReadOnlyProperty);
            }
        }

        /// <summary>
        /// The callback fires on every actual change, false to true and true to false alike. Code
        /// that only wants the creation notice should set it to true once.
        /// </summary>
        public static readonly DependencyProperty NotifyOnControlCreatedProperty =
            DependencyProperty.RegisterAttached("NotifyOnControlCreated",
                typeof(bool),
                typeof(AdditionalProps),
                new PropertyMetadata(false, NotifyOnControlCreatedChanged));

        public static bool GetNotifyOnControlCreated(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool)element.GetValue(NotifyOnControlCreatedProperty);
        }

        public static void SetNotifyOnControlCreated(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(NotifyOnControlCreatedProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Passes the element to Events.OnControlInsideTemplateCreated whatever the new value is;
        /// the event arguments are ignored.
        /// </summary>
        private static void NotifyOnControlCreatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Events.OnControlInsideTemplateCreated(d);
        }

        /// <summary>
        /// Holding an IScrollInfo here turns the button into a page-left trigger for it. The value
        /// is the scroll target itself, which is usually bound from XAML. Null removes the
        /// behaviour.
        /// </summary>
        public static readonly DependencyProperty PageLeftForProperty =
            DependencyProperty.RegisterAttached("PageLeftFor",
                                                typeof(IScrollInfo),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null, OnPageLeftForChanged));

        /// <summary>
        /// The paging accessors take ButtonBase because their callbacks subscribe to
        /// ButtonBase.Click.
        /// </summary>
        public static IScrollInfo GetPageLeftFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (IScrollInfo)element.GetValue(PageLeftForProperty);
        }

        public static void SetPageLeftFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(PageLeftForProperty, value);
        }

        /// <summary>
        /// Casts d to ButtonBase. Setting this property on another element type via SetValue throws
        /// here. Unsubscribing for the old value before subscribing for the new one keeps a single
        /// Click handler. For example, A to B removes one handler and adds one, so a click pages
        /// once and only B is read.
        /// </summary>
        private static void OnPageLeftForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;

            // An old value of null fails the 'is' test, so the first assignment removes nothing.
            // Removing an absent handler would be harmless anyway.
            if (e.OldValue is IScrollInfo)
            {
                buttonBase.Click -= PageLeft;
            }

            // Setting null leaves the button unsubscribed, so PageLeft cannot run with a null
            // target.
            if (e.NewValue is IScrollInfo)
            {
                buttonBase.Click += PageLeft;
            }
        }

        /// <summary>
        /// The target is read from the property at click time, not captured at subscription, so
        /// rebinding to a new IScrollInfo takes effect at once. Sender is the button whose Click
        /// list holds this handler, so the cast holds.
        /// </summary>
        private static void PageLeft(object sender, RoutedEventArgs routedEventArgs)
        {
            ((IScrollInfo)GetPageLeftFor((ButtonBase)sender)).PageLeft();
        }

        /// <summary>
        /// Same pattern as PageLeftFor, wired to IScrollInfo.PageRight.
        /// </summary>
        public static readonly DependencyProperty PageRightForProperty =
            DependencyProperty.RegisterAttached("PageRightFor",
                                                typeof(IScrollInfo),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null, OnPageRightForChanged));

        public static IScrollInfo GetPageRightFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (IScrollInfo)element.GetValue(PageRightForProperty);
        }

        public static void SetPageRightFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(PageRightForProperty, value);
        }

        /// <summary>
        /// Mirrors OnPageLeftForChanged: unsubscribe for the old IScrollInfo, subscribe for the new
        /// one, so a button holds at most one PageRight handler.
        /// </summary>
        private static void OnPageRightForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;

            if (e.OldValue is IScrollInfo)
            {
                buttonBase.Click -= PageRight;
            }

            if (e.NewValue is IScrollInfo)
            {
                buttonBase.Click += PageRight;
            }
        }

        /// <summary>
        /// Looks up the current target on each click, so it always uses the latest bound value.
        /// </summary>
        private static void PageRight(object sender, RoutedEventArgs routedEventArgs)
        {
            ((IScrollInfo)GetPageRightFor((ButtonBase)sender)).PageRight();
        }

        /// <summary>
        /// Same pattern, wired to IScrollInfo.PageUp.
        /// </summary>
        public static readonly DependencyProperty PageUpForProperty =
            DependencyProperty.RegisterAttached("PageUpFor",
                                                typeof(IScrollInfo),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null, OnPageUpForChanged));

        public static IScrollInfo GetPageUpFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (IScrollInfo)element.GetValue(PageUpForProperty);
        }

        public static void SetPageUpFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(PageUpForProperty, value);
        }

        /// <summary>
        /// The remove-then-add order keeps exactly one PageUp handler when the target is swapped.
        /// </summary>
        private static void OnPageUpForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;

            if (e.OldValue is IScrollInfo)
            {
                buttonBase.Click -= PageUp;
            }

            if (e.NewValue is IScrollInfo)
            {
                buttonBase.Click += PageUp;
            }
        }

        private static void PageUp(object sender, RoutedEventArgs routedEventArgs)
        {
            ((IScrollInfo)GetPageUpFor((ButtonBase)sender)).PageUp();
        }

        /// <summary>
        /// Same pattern, wired to IScrollInfo.PageDown.
        /// </summary>
        public static readonly DependencyProperty PageDownForProperty =
            DependencyProperty.RegisterAttached("PageDownFor",
                                                typeof(IScrollInfo),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null, OnPageDownForChanged));

        public static IScrollInfo GetPageDownFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (IScrollInfo)element.GetValue(PageDownForProperty);
        }

        public static void SetPageDownFor(ButtonBase element, IScrollInfo value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(PageDownForProperty, value);
        }

        /// <summary>
        /// The remove-then-add order keeps exactly one PageDown handler when the target is swapped.
        /// </summary>
        private static void OnPageDownForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;

            if (e.OldValue is IScrollInfo)
            {
                buttonBase.Click -= PageDown;
            }

            if (e.NewValue is IScrollInfo)
            {
                buttonBase.Click += PageDown;
            }
        }

        private static void PageDown(object sender, RoutedEventArgs routedEventArgs)
        {
            ((IScrollInfo)GetPageDownFor((ButtonBase)sender)).PageDown();
        }

        /// <summary>
        /// Like PageUpFor, but typed to SurfaceScrollViewer. It calls that control's own PageUp
        /// instead of going through IScrollInfo.
        /// </summary>
        public static readonly DependencyProperty SurfacePageUpForProperty =
            DependencyProperty.RegisterAttached("SurfacePageUpFor",
                                                typeof(SurfaceScrollViewer),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null, OnSurfacePageUpForChanged));

        public static SurfaceScrollViewer GetSurfacePageUpFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (SurfaceScrollViewer)element.GetValue(SurfacePageUpForProperty);
        }

        public static void SetSurfacePageUpFor(ButtonBase element, SurfaceScrollViewer value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(SurfacePageUpForProperty, value);
        }

        /// <summary>
        /// The old and new values are tested against SurfaceScrollViewer, matching the registered
        /// type, so null clears the subscription.
        /// </summary>
        private static void OnSurfacePageUpForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;

            if (e.OldValue is SurfaceScrollViewer)
            {
                buttonBase.Click -= SurfacePageUp;
            }

            if (e.NewValue is SurfaceScrollViewer)
            {
                buttonBase.Click += SurfacePageUp;
            }
        }

        /// <summary>
        /// No cast of the result is needed because the getter already returns SurfaceScrollViewer.
        /// </summary>
        private static void SurfacePageUp(object sender, RoutedEventArgs routedEventArgs)
        {
            // The handler is attached only while the value is a SurfaceScrollViewer. Here the
            // property is non-null unless it was cleared during this same click.
            GetSurfacePageUpFor((ButtonBase)sender).PageUp();
        }

        /// <summary>
        /// Same pattern as SurfacePageUpFor, wired to SurfaceScrollViewer.PageDown.
        /// </summary>
        public static readonly DependencyProperty SurfacePageDownForProperty =
            DependencyProperty.RegisterAttached("SurfacePageDownFor",
                                                typeof(SurfaceScrollViewer),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(null, OnSurfacePageDownForChanged));

        public static SurfaceScrollViewer GetSurfacePageDownFor(ButtonBase element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (SurfaceScrollViewer)element.GetValue(SurfacePageDownForProperty);
        }

        public static void SetSurfacePageDownFor(ButtonBase element, SurfaceScrollViewer value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(SurfacePageDownForProperty, value);
        }

        /// <summary>
        /// The remove-then-add order keeps one SurfacePageDown handler per button across target
        /// changes.
        /// </summary>
        private static void OnSurfacePageDownForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var buttonBase = (ButtonBase)d;

            if (e.OldValue is SurfaceScrollViewer)
            {
                buttonBase.Click -= SurfacePageDown;
            }

            if (e.NewValue is SurfaceScrollViewer)
            {
                buttonBase.Click += SurfacePageDown;
            }
        }

        private static void SurfacePageDown(object sender, RoutedEventArgs routedEventArgs)
        {
            GetSurfacePageDownFor((ButtonBase)sender).PageDown();
        }

        /// <summary>
        /// Stores a FlowDirection for buttons. Nothing here acts on it, and an unset button reads
        /// LeftToRight.
        /// </summary>
        public static readonly DependencyProperty ArrowDirectionProperty =
            DependencyProperty.RegisterAttached("ArrowDirection",
                                                typeof(FlowDirection),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(FlowDirection.LeftToRight));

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
        /// A stored bool for buttons with no callback. An unset button reads false.
        /// </summary>
        public static readonly DependencyProperty IgnoreLayoutTransformProperty =
            DependencyProperty.RegisterAttached("IgnoreLayoutTransform",
                                                typeof(bool),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(false));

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
        /// Accepts any FrameworkElement and has no callback. It is unrelated to the IsSelected of
        /// Selector items, and unset elements read false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected",
                                                typeof(bool),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(false));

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
        /// Limited to ButtonBase by its accessors and has no callback. It does not touch the
        /// built-in IsEnabled, so any effect comes from whatever reads it.
        /// </summary>
        public static readonly DependencyProperty IsDisabledOnUiProperty =
            DependencyProperty.RegisterAttached("IsDisabledOnUi",
                                                typeof(bool),
                                                typeof(AdditionalProps),
                                                new PropertyMetadata(false));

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
        /// A one-way feed into a RichTextBox. Assigning RTF text replaces the whole document.
        /// Typing in the box does not update this property, so reading it back returns the last
        /// assigned text, not the current content.
        /// </summary>
        public static readonly DependencyProperty RtfTextProperty =
            DependencyProperty.RegisterAttached("RtfText",
                typeof(string),
                typeof(AdditionalProps),
                new PropertyMetadata(null, RtfTextChanged));

        public static string GetRtfText(RichTextBox element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (string)element.GetValue(RtfTextProperty);
        }

        public static void SetRtfText(RichTextBox element, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(RtfTextProperty, value);
        }

        /// <summary>
        /// Casts d to RichTextBox unconditionally, so this property only works on rich text boxes.
        /// </summary>
        private static void RtfTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextBox richTextBox = (RichTextBox) d;

            // A null value becomes an empty string, so clearing the property still attempts a load
            // and never throws NullReferenceException.
            string rtfText = e.NewValue as string;
            // The text is encoded as UTF-8 bytes, and the stream is disposed once the load
            // finishes or fails.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(rtfText ?? string.Empty)))
            {
                // This range covers the document from ContentStart to ContentEnd, so Load
                // overwrites everything rather than inserting.
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);

                try
                {
                    // Load parses the stream as RTF into the range. Text that is not valid RTF is
                    // expected to surface as an ArgumentException.
                    range.Load(ms, DataFormats.Rtf);
                }
                catch (ArgumentException ex)
                {
                    // Only ArgumentException is caught; other exceptions from Load propagate to
                    // whoever set the property. The message embeds the full text, so long
                    // documents produce long log entries.
                    Log.Error($"Could not load data '{rtfText}'.", ex);
                }
            }
        }

        /// <summary>
        /// Stored bool with no callback here, defaulting to false.
        /// </summary>
        public static readonly DependencyProperty HandleOnClickProperty =
            DependencyProperty.RegisterAttached("HandleOnClick",
                typeof(Boolean),
                typeof(AdditionalProps),
                new PropertyMetadata(false));

        public static Boolean GetHandleOnClick(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (Boolean)element.GetValue(HandleOnClickProperty);
        }

        public static void SetHandleOnClick(FrameworkElement element, Boolean value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(HandleOnClickProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Holds a Transform with no callback. Nothing in this class applies it to the element's
        /// RenderTransform or LayoutTransform.
        /// </summary>
        public static readonly DependencyProperty ContentTransformProperty =
            DependencyProperty.RegisterAttached("ContentTransform",
                typeof(Transform),
                typeof(AdditionalProps),
                new PropertyMetadata(null));

        public static Transform GetContentTransform(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (Transform)element.GetValue(ContentTransformProperty);
        }

        public static void SetContentTransform(FrameworkElement element, Transform value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(ContentTransformProperty, value);
        }

        /// <summary>
        /// WebBrowser.Source is a plain CLR property, so it cannot be a binding target. This
        /// attached property can be one, and it copies each new value into Source.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
            DependencyProperty.RegisterAttached("BindableSource",
                typeof(Uri),
                typeof(AdditionalProps),
                new PropertyMetadata(null, OnBindableSourceChanged));

        public static Uri GetBindableSource(WebBrowser element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (Uri)element.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(WebBrowser element, Uri value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(BindableSourceProperty, value);
        }

        /// <summary>
        /// Casts d to WebBrowser unconditionally, so this property only works on WebBrowser
        /// instances.
        /// </summary>
        private static void OnBindableSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = (WebBrowser) d;
            // Each change is forwarded directly, and null reaches Source as null. Because the
            // callback fires only on a change, binding the same Uri again does not reload the
            // page.
            browser.Source = e.NewValue as Uri;
        }

        /// <summary>
        /// The change callback is SurfaceScrollViewerFixBehavior.OnFixScrollBarBugChanged, so any
        /// effect of this flag lives in that class.
        /// </summary>
        public static readonly DependencyProperty FixScrollBarBugProperty =
            DependencyProperty.RegisterAttached("FixScrollBarBug",
                typeof(bool),
                typeof(AdditionalProps),
                new PropertyMetadata(false, SurfaceScrollViewerFixBehavior.OnFixScrollBarBugChanged));

        /// <summary>
        /// The accessors take SurfaceScrollViewerFixBehavior and cast it to DependencyObject before
        /// GetValue or SetValue. An instance that is not a DependencyObject throws
        /// InvalidCastException.
        /// </summary>
        public static bool GetFixScrollBarBug(SurfaceScrollViewerFixBehavior element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool) ((DependencyObject) element).GetValue(FixScrollBarBugProperty);
        }

        public static void SetFixScrollBarBug(SurfaceScrollViewerFixBehavior element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            ((DependencyObject) element).SetValue(FixScrollBarBugProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// A bool with no callback and a false default; whatever reads it decides how titles wrap.
        /// </summary>
        public static readonly DependencyProperty WrapTitleProperty =
            DependencyProperty.RegisterAttached("WrapTitle",
                typeof(bool),
                typeof(AdditionalProps),
                new PropertyMetadata(false));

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
    }
}
