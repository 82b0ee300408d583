// Stand-in for WPF's PresentationCore (not rebuilt: WPF does not run under Mono). It holds, as empty
// shells with their base types, the PresentationCore types that the library and its stand-ins name,
// so that their types load under Mono; no element is laid out, drawn or given input here. The members
// that the cash server's models call (colours, brushes) do their work.
// UIPropertyMetadata passes its values to the PropertyMetadata of stubs/WindowsBase.
#pragma warning disable 1591
namespace System.Windows
{
    public abstract class Clipboard
    {
        protected Clipboard() { }
    }

    public class ContentElement : global::System.Windows.DependencyObject
    {
        public ContentElement() { }
    }

    public struct DpiScale
    {
    }

    public struct Duration
    {
    }

    public abstract class EventManager
    {
        protected EventManager() { }
    }

    public enum FlowDirection
    {
    }

    public struct FontStretch
    {
    }

    public abstract class FontStretches
    {
        protected FontStretches() { }
    }

    public struct FontStyle
    {
    }

    public class FontStyleConverter : global::System.ComponentModel.TypeConverter
    {
        public FontStyleConverter() { }
    }

    public abstract class FontStyles
    {
        protected FontStyles() { }
    }

    public struct FontWeight
    {
    }

    public class FontWeightConverter : global::System.ComponentModel.TypeConverter
    {
        public FontWeightConverter() { }
    }

    public abstract class FontWeights
    {
        protected FontWeights() { }
    }

    public interface IInputElement
    {
    }

    public abstract class PresentationSource : global::System.Windows.Threading.DispatcherObject
    {
        protected PresentationSource() { }
    }

    public class RoutedEvent
    {
        public RoutedEvent() { }
    }

    public class RoutedEventArgs : global::System.EventArgs
    {
        public RoutedEventArgs() { }
    }

    public delegate void RoutedEventHandler(global::System.Object sender, global::System.Windows.RoutedEventArgs e);

    public enum RoutingStrategy
    {
    }

    public class SizeChangedInfo
    {
        public SizeChangedInfo() { }
    }

    public enum TextAlignment
    {
    }

    public class TextDecoration : global::System.Windows.Media.Animation.Animatable
    {
        public TextDecoration() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new TextDecoration();
    }

    public class TextDecorationCollection : global::System.Windows.Media.Animation.Animatable
    {
        public TextDecorationCollection() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new TextDecorationCollection();
    }

    public abstract class TextDecorations
    {
        protected TextDecorations() { }
    }

    public enum TextTrimming
    {
    }

    public enum TextWrapping
    {
    }

    public class UIElement : global::System.Windows.Media.Visual
    {
        public UIElement() { }
    }

    public class UIPropertyMetadata : global::System.Windows.PropertyMetadata
    {
        public UIPropertyMetadata() { }

        public UIPropertyMetadata(object defaultValue) : base(defaultValue) { }

        public UIPropertyMetadata(PropertyChangedCallback propertyChangedCallback) : base(propertyChangedCallback) { }

        public UIPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback) { }

        public UIPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : base(defaultValue, propertyChangedCallback, coerceValueCallback) { }
    }

    public enum Visibility
    {
    }
}

namespace System.Windows.Documents
{
    public abstract class ContentPosition
    {
        protected ContentPosition() { }
    }
}

namespace System.Windows.Input
{
    public class CanExecuteRoutedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public CanExecuteRoutedEventArgs() { }
    }

    public delegate void CanExecuteRoutedEventHandler(global::System.Object sender, global::System.Windows.Input.CanExecuteRoutedEventArgs e);

    public class CommandBinding
    {
        public CommandBinding() { }
    }

    public class CommandBindingCollection
    {
        public CommandBindingCollection() { }
    }

    public class CommandManager
    {
        public CommandManager() { }
    }

    public class ExecutedRoutedEventArgs : global::System.Windows.RoutedEventArgs
    {
        public ExecutedRoutedEventArgs() { }
    }

    public delegate void ExecutedRoutedEventHandler(global::System.Object sender, global::System.Windows.Input.ExecutedRoutedEventArgs e);

    public abstract class InputDevice : global::System.Windows.Threading.DispatcherObject
    {
        protected InputDevice() { }
    }

    public class InputEventArgs : global::System.Windows.RoutedEventArgs
    {
        public InputEventArgs() { }
    }

    public class InputManager : global::System.Windows.Threading.DispatcherObject
    {
        public InputManager() { }
    }

    public class KeyEventArgs : global::System.Windows.Input.KeyboardEventArgs
    {
        public KeyEventArgs() { }
    }

    public delegate void KeyEventHandler(global::System.Object sender, global::System.Windows.Input.KeyEventArgs e);

    public enum KeyStates
    {
    }

    public abstract class Keyboard
    {
        protected Keyboard() { }
    }

    public abstract class KeyboardDevice : global::System.Windows.Input.InputDevice
    {
        protected KeyboardDevice() { }
    }

    public class KeyboardEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public KeyboardEventArgs() { }
    }

    public class KeyboardFocusChangedEventArgs : global::System.Windows.Input.KeyboardEventArgs
    {
        public KeyboardFocusChangedEventArgs() { }
    }

    public delegate void KeyboardFocusChangedEventHandler(global::System.Object sender, global::System.Windows.Input.KeyboardFocusChangedEventArgs e);

    public abstract class Mouse
    {
        protected Mouse() { }
    }

    public enum MouseButton
    {
    }

    public class MouseButtonEventArgs : global::System.Windows.Input.MouseEventArgs
    {
        public MouseButtonEventArgs() { }
    }

    public delegate void MouseButtonEventHandler(global::System.Object sender, global::System.Windows.Input.MouseButtonEventArgs e);

    public class MouseEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public MouseEventArgs() { }
    }

    public delegate void MouseEventHandler(global::System.Object sender, global::System.Windows.Input.MouseEventArgs e);

    public class MouseWheelEventArgs : global::System.Windows.Input.MouseEventArgs
    {
        public MouseWheelEventArgs() { }
    }

    public class RoutedCommand
    {
        public RoutedCommand() { }
    }

    public class RoutedUICommand : global::System.Windows.Input.RoutedCommand
    {
        public RoutedUICommand() { }
    }

    public class TextComposition : global::System.Windows.Threading.DispatcherObject
    {
        public TextComposition() { }
    }

    public class TextCompositionEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public TextCompositionEventArgs() { }
    }

    public delegate void TextCompositionEventHandler(global::System.Object sender, global::System.Windows.Input.TextCompositionEventArgs e);

    public abstract class TouchDevice : global::System.Windows.Input.InputDevice
    {
        protected TouchDevice() { }
    }

    public class TouchEventArgs : global::System.Windows.Input.InputEventArgs
    {
        public TouchEventArgs() { }
    }

    public class TouchPoint
    {
        public TouchPoint() { }
    }
}

namespace System.Windows.Interop
{
    public class HwndSource : global::System.Windows.PresentationSource
    {
        public HwndSource() { }

        // No window can be made off Windows: the caller's catch takes this.
        public HwndSource(HwndSourceParameters parameters) { throw new global::System.PlatformNotSupportedException("HwndSource: no windows under Mono"); }

        // Without a window there is no handle and no message reaches a hook.
        public global::System.IntPtr Handle => global::System.IntPtr.Zero;

        public void AddHook(HwndSourceHook hook) { }

        public void Dispose() { }
    }

    public delegate global::System.IntPtr HwndSourceHook(global::System.IntPtr hwnd, global::System.Int32 msg, global::System.IntPtr wParam, global::System.IntPtr lParam,ref global::System.Boolean handled);

    public struct HwndSourceParameters
    {
        public HwndSourceParameters(string name) : this() { WindowName = name; }

        public string WindowName { get; set; }

        public global::System.IntPtr ParentWindow { get; set; }

        public int WindowStyle { get; set; }
    }

    public abstract class Imaging
    {
        protected Imaging() { }
    }
}

namespace System.Windows.Markup
{
    public class XmlLanguage
    {
        public XmlLanguage() { }
    }
}

namespace System.Windows.Media
{
    public abstract class Brush : global::System.Windows.Media.Animation.Animatable
    {
        protected Brush() { }
    }

    public class BrushConverter : global::System.ComponentModel.TypeConverter
    {
        public BrushConverter() { }
    }

    public class Brushes
    {
        public Brushes() { }
    }

    // An sRGB colour of four bytes (no scRGB, no colour profiles).
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public class ColorConverter : global::System.ComponentModel.TypeConverter
    {
        public ColorConverter() { }
    }

    public class Colors
    {
        public Colors() { }
    }

    public class FontFamily
    {
        public FontFamily() { }
    }

    public class FontFamilyConverter : global::System.ComponentModel.TypeConverter
    {
        public FontFamilyConverter() { }
    }

    public class FormattedText
    {
        public FormattedText() { }
    }

    public abstract class GeneralTransform : global::System.Windows.Media.Animation.Animatable
    {
        protected GeneralTransform() { }
    }

    public abstract class Geometry : global::System.Windows.Media.Animation.Animatable
    {
        protected Geometry() { }
    }

    public class GlyphTypeface
    {
        public GlyphTypeface() { }
    }

    public enum HitTestFilterBehavior
    {
    }

    public delegate global::System.Windows.Media.HitTestFilterBehavior HitTestFilterCallback(global::System.Windows.DependencyObject potentialHitTestTarget);

    public abstract class HitTestParameters
    {
        protected HitTestParameters() { }
    }

    public abstract class HitTestResult
    {
        protected HitTestResult() { }
    }

    public enum HitTestResultBehavior
    {
    }

    public delegate global::System.Windows.Media.HitTestResultBehavior HitTestResultCallback(global::System.Windows.Media.HitTestResult result);

    public abstract class ImageSource : global::System.Windows.Media.Animation.Animatable
    {
        protected ImageSource() { }
    }

    public class LanguageSpecificStringDictionary
    {
        public LanguageSpecificStringDictionary() { }
    }

    public class LineSegment : global::System.Windows.Media.PathSegment
    {
        public LineSegment() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new LineSegment();
    }

    public class MediaPlayer : global::System.Windows.Media.Animation.Animatable
    {
        public MediaPlayer() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new MediaPlayer();
    }

    public class PathFigure : global::System.Windows.Media.Animation.Animatable
    {
        public PathFigure() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new PathFigure();
    }

    public class PathGeometry : global::System.Windows.Media.Geometry
    {
        public PathGeometry() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new PathGeometry();
    }

    public abstract class PathSegment : global::System.Windows.Media.Animation.Animatable
    {
        protected PathSegment() { }
    }

    public struct PixelFormat
    {
    }

    public abstract class PixelFormats
    {
        protected PixelFormats() { }
    }

    public class PointHitTestParameters : global::System.Windows.Media.HitTestParameters
    {
        public PointHitTestParameters() { }
    }

    public class RotateTransform : global::System.Windows.Media.Transform
    {
        public RotateTransform() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new RotateTransform();
    }

    // Holds its colour as a dependency property (so Freeze seals it); nothing is painted.
    public class SolidColorBrush : global::System.Windows.Media.Brush
    {
        public static readonly global::System.Windows.DependencyProperty ColorProperty =
            global::System.Windows.DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush), new global::System.Windows.PropertyMetadata(default(Color)));

        public SolidColorBrush() { }

        public SolidColorBrush(Color color) { Color = color; }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new SolidColorBrush();
    }

    public abstract class Transform : global::System.Windows.Media.GeneralTransform
    {
        protected Transform() { }
    }

    public class TranslateTransform : global::System.Windows.Media.Transform
    {
        public TranslateTransform() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new TranslateTransform();
    }

    public class Typeface
    {
        public Typeface() { }
    }

    public abstract class Visual : global::System.Windows.DependencyObject
    {
        protected Visual() { }
    }

    public abstract class VisualTreeHelper
    {
        protected VisualTreeHelper() { }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Animatable : global::System.Windows.Freezable
    {
        protected Animatable() { }
    }

    public abstract class AnimationTimeline : global::System.Windows.Media.Animation.Timeline
    {
        protected AnimationTimeline() { }
    }

    public class DiscreteObjectKeyFrame : global::System.Windows.Media.Animation.ObjectKeyFrame
    {
        public DiscreteObjectKeyFrame() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new DiscreteObjectKeyFrame();
    }

    public enum FillBehavior
    {
    }

    public struct KeyTime
    {
    }

    public abstract class ObjectAnimationBase : global::System.Windows.Media.Animation.AnimationTimeline
    {
        protected ObjectAnimationBase() { }
    }

    public class ObjectAnimationUsingKeyFrames : global::System.Windows.Media.Animation.ObjectAnimationBase
    {
        public ObjectAnimationUsingKeyFrames() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new ObjectAnimationUsingKeyFrames();
    }

    public abstract class ObjectKeyFrame : global::System.Windows.Freezable
    {
        protected ObjectKeyFrame() { }
    }

    public class ObjectKeyFrameCollection : global::System.Windows.Freezable
    {
        public ObjectKeyFrameCollection() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new ObjectKeyFrameCollection();
    }

    public class ParallelTimeline : global::System.Windows.Media.Animation.TimelineGroup
    {
        public ParallelTimeline() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new ParallelTimeline();
    }

    public struct RepeatBehavior
    {
    }

    public abstract class Timeline : global::System.Windows.Media.Animation.Animatable
    {
        protected Timeline() { }
    }

    public abstract class TimelineGroup : global::System.Windows.Media.Animation.Timeline
    {
        protected TimelineGroup() { }
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCacheOption
    {
    }

    public abstract class BitmapEncoder : global::System.Windows.Threading.DispatcherObject
    {
        protected BitmapEncoder() { }
    }

    public abstract class BitmapFrame : global::System.Windows.Media.Imaging.BitmapSource
    {
        protected BitmapFrame() { }
    }

    public class BitmapImage : global::System.Windows.Media.Imaging.BitmapSource
    {
        public BitmapImage() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new BitmapImage();
    }

    public class BitmapPalette : global::System.Windows.Threading.DispatcherObject
    {
        public BitmapPalette() { }
    }

    public class BitmapSizeOptions
    {
        public BitmapSizeOptions() { }
    }

    public abstract class BitmapSource : global::System.Windows.Media.ImageSource
    {
        protected BitmapSource() { }
    }

    public class FormatConvertedBitmap : global::System.Windows.Media.Imaging.BitmapSource
    {
        public FormatConvertedBitmap() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new FormatConvertedBitmap();
    }

    public class JpegBitmapEncoder : global::System.Windows.Media.Imaging.BitmapEncoder
    {
        public JpegBitmapEncoder() { }
    }

    public class RenderTargetBitmap : global::System.Windows.Media.Imaging.BitmapSource
    {
        public RenderTargetBitmap() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new RenderTargetBitmap();
    }

    public class WriteableBitmap : global::System.Windows.Media.Imaging.BitmapSource
    {
        public WriteableBitmap() { }

        protected override global::System.Windows.Freezable CreateInstanceCore() => new WriteableBitmap();
    }
}

namespace System.Windows.Media.Media3D
{
    public abstract class Visual3D : global::System.Windows.DependencyObject
    {
        protected Visual3D() { }
    }
}
