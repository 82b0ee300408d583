using Brarovo.Framework.Common.Print.Image;

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers.ContextBoundCache
{
    /// <summary>
    /// What a driver worked out for the current element when measuring it (its metrics, or the image
    /// drawn for it), so printing it does not work it out again.
    /// </summary>
    public sealed class ElementCache
    {
        private ElementMetrics metrics;

        public bool IsSet { get; private set; }

        /// <summary>The image set, or null when only metrics were set.</summary>
        public MonoImage Image { get; private set; }

        /// <summary>The metrics set, or those of the image set.</summary>
        public ElementMetrics Metrics => Image?.Metrics ?? metrics;

        public void Set(ElementMetrics elementMetrics)
        {
            metrics = elementMetrics;
            Image = null;
            IsSet = true;
        }

        /// <summary>Keeps the image; a null image (nothing to print) is kept as empty metrics.</summary>
        public void Set(MonoImage image)
        {
            metrics = ElementMetrics.Empty;
            Image = image;
            IsSet = true;
        }

        /// <summary>Forgets what was set, for the next element.</summary>
        public void Reset()
        {
            metrics = ElementMetrics.Empty;
            Image = null;
            IsSet = false;
        }
    }
}
