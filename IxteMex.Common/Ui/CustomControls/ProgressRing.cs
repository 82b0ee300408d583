/*
 * Draws a spinning ring of ItemsCount segments whose alpha rises step by step around the ring,
 * with the brightest segment advanced by a DispatcherTimer. While frames are still missing, each
 * tick recolours the live ItemsPanel and renders it into a bitmap for the current step. Once every
 * step has a bitmap, the live panel is collapsed and ticks only swap cached images into the
 * CachedImage part. Size, foreground or count changes clear the cache, and rendering starts again
 * from the live panel.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Brarovo.Framework;
using Brarovo.Framework.Common;

using IxteMex.Common.Extensions;

#endregion

namespace IxteMex.Common.Ui.CustomControls {
    [TemplatePart(Name = ItemsPanelName, Type = typeof(Control))]
    [TemplatePart(Name = CachedBitmapName, Type = typeof(Image))]
    public sealed class ProgressRing : Control {
        private const string ItemsPanelName = "ItemsPanel";
        private const string CachedBitmapName = "CachedImage";

        /// <summary>
        /// Defaults to 18 segments; each change resizes the item list and clears the frame cache.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty =
            DependencyPropertyHelper<ProgressRing>.Register(p => p.ItemsCount, 18,
                                              (ProgressRing o, DpChangedEventArgs<int> args) => o.UpdateItems());

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyPropertyHelper<ProgressRing>.Register(p => p.ItemTemplate);

        public static readonly DependencyProperty ItemsPanelProperty =
            DependencyPropertyHelper<ProgressRing>.Register(p => p.ItemsPanel);

        /// <summary>
        /// One bitmap per rotation step, keyed by currentStep; when it holds ItemsCount entries,
        /// Rotate replays these instead of re-rendering.
        /// </summary>
        private readonly Dictionary<int, ImageSource> cachedImages = new Dictionary<int, ImageSource>();
        private readonly DispatcherTimer timer;
        private readonly ObservableCollection<ProgressRingItem> items;

        /// <summary>
        /// Step whose segment is brightest, kept in 0..ItemsCount-1 by Rotate and reset to 0 by
        /// UpdateItems.
        /// </summary>
        private int currentStep;
        private FrameworkElement itemsPanel;
        private Image cachedBitmap;
        /// <summary>
        /// Static, so the DPI read by the first ring that renders is reused by every ring.
        /// </summary>
        private static DpiScale? dpi;

        static ProgressRing() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ProgressRing),
                                                     new FrameworkPropertyMetadata(typeof (ProgressRing)));
        }

        public ProgressRing() {
            items = new ObservableCollection<ProgressRingItem>();
            // At 100 ms per tick the default 18 steps make one revolution every 1.8 seconds.
            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Render,
                                        (o, args) => Rotate(), Dispatcher.CurrentDispatcher);
            // The timer ticks only while the ring is visible, so hidden rings stop rendering and
            // swapping frames.
            IsVisibleChanged += (o, args) => ((ProgressRing)o).UpdateTimer();
            UpdateItems();
            UpdateTimer();
        }

        public DataTemplate ItemTemplate {
            get { return (DataTemplate) GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ItemsPanelTemplate ItemsPanel {
            get { return (ItemsPanelTemplate) GetValue(ItemsPanelProperty); }
            set { SetValue(ItemsPanelProperty, value); }
        }

        public IReadOnlyList<ProgressRingItem> Items {
            get { return items; }
        }

        public int ItemsCount {
            get { return (int) GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            itemsPanel = GetTemplateChild(ItemsPanelName) as FrameworkElement;
            cachedBitmap = GetTemplateChild(CachedBitmapName) as Image;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
            base.OnRenderSizeChanged(sizeInfo);
            // Cached frames match the old pixel size, so they are dropped and rendering restarts
            // from the live panel.
            ResetCache();
            UpdateColors();
        }

        /// <summary>
        /// Cached frames were rendered in the old foreground colour, so they are dropped too.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            // items is null while base construction raises property changes, and UpdateColors
            // indexes up to ItemsCount-1, so recolouring waits until the list size matches.
            if (e.Property == ForegroundProperty && items != null && items.Count == ItemsCount) {
                ResetCache();
                UpdateColors();
            }
        }

        private void UpdateItems() {
            if (ItemsCount == items.Count) {
                return;
            }
            ResetCache();
            currentStep = 0;
            // Adds or removes one item at a time from the end until the list length equals
            // ItemsCount.
            while (ItemsCount != items.Count) {
                if (ItemsCount > items.Count) {
                    items.Add(new ProgressRingItem());
                }
                else {
                    items.RemoveAt(items.Count - 1);
                }
            }
            UpdateColors();
        }

        private void UpdateColors() {
            // Non-solid brushes fall back to black.
            Color color = (Foreground as SolidColorBrush)?.Color ?? Colors.Black;
            double alpha = 0;
            // With 18 items the step is about 14.17, so alphas run 0, 14, 28 … up to 240 for the
            // last item, truncated to bytes.
            double step = 255d / ItemsCount;
            for (int i = 0; i < ItemsCount; ++i) {
                int idx = i + currentStep;
                idx += 1;
                // i + currentStep + 1 is at most 2·ItemsCount − 1, so one subtraction wraps it.
                // Item currentStep+1 gets alpha 0, and item currentStep gets the highest alpha.
                if (idx >= ItemsCount) {
                    idx -= ItemsCount;
                }
                items[idx].Color = new Color {R = color.R, G = color.G, B = color.B, A = (byte) Math.Max(0, alpha)};
                alpha += step;
            }
            RenderToCache();
        }
        
        private void RenderToCache() {
            if (itemsPanel == null || cachedBitmap == null) {
                return;
            }

            // Final output image is scaled so we need to adjust rendering.
            dpi = dpi ?? VisualTreeHelper.GetDpi(this);
            // Pixel size is layout size times DPI scale, e.g. a 40-unit panel at scale 1.5 gives a
            // 60-pixel bitmap.
            var width = (int) (itemsPanel.ActualWidth * dpi.Value.DpiScaleX);
            var height = (int) (itemsPanel.ActualHeight * dpi.Value.DpiScaleY);
            if (width == 0 || height == 0) {
                return;
            }

            var bitmap = new RenderTargetBitmap(width, height, dpi.Value.PixelsPerInchX, dpi.Value.PixelsPerInchY,
                                                PixelFormats.Pbgra32);
            bitmap.Render(itemsPanel);
            cachedImages[currentStep] = bitmap;

            // The live panel keeps showing until a frame exists for every step.
            if (cachedImages.Count != ItemsCount) {
                return;
            }
            cachedBitmap.Source = bitmap;
            cachedBitmap.Visibility = Visibility.Visible;
            itemsPanel.Visibility = Visibility.Collapsed;
        }

        private void ResetCache() {
            cachedImages.Clear();
            if (itemsPanel == null || cachedBitmap == null) {
                return;
            }
            itemsPanel.Visibility = Visibility.Visible;
            cachedBitmap.Visibility = Visibility.Collapsed;
        }

        private void UpdateTimer() {
            timer.IsEnabled = IsVisible;
        }

        private void Rotate() {
            if (cachedImages.Count != ItemsCount) {
                // Recolours for the current step, which also renders and caches that step's frame.
                UpdateColors();
            }
            else if (cachedBitmap != null) {
                cachedBitmap.Source = cachedImages[currentStep];
            }
            ++currentStep;
            if (currentStep >= ItemsCount) {
                currentStep = 0;
            }
        }
    }

    /// <summary>
    /// One ring segment; the item template binds to Color, and PropertyChanged is raised only when
    /// the value actually differs.
    /// </summary>
    public sealed class ProgressRingItem : INotifyPropertyChanged {
        private Color color;

        public Color Color {
            get { return color; }
            set {
                if (color == value) {
                    return;
                }
                color = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
