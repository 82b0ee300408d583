/*
 * Holds a color as three separate int channels with no range check, so values outside 0 to 255 are
 * stored as given.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("RGBColor")]
    public class RGBColor {
        private int red;
        private int green;
        private int blue;

        /// <exclude/>
        protected RGBColor() {
        } // constructor

        /// <exclude/>
        public RGBColor(int red, int green, int blue) {
            // Channels are taken in red, green, blue order, so RGBColor(255, 128, 0) gives Red
            // 255, Green 128 and Blue 0; since all three parameters are ints, a swapped order
            // still compiles.
            this.red = red;
            this.green = green;
            this.blue = blue;
        } // constructor

        #region Properties

        public int Red {
            get {
                return red;
            }
            set {
                red = value;
            }
        } // Red

        public int Green {
            get {
                return green;
            }
            set {
                green = value;
            }
        } // Green

        public int Blue {
            get {
                return blue;
            }
            set {
                blue = value;
            }
        } // Blue

        #endregion

    } // RGBColor
} // namespace Brarovo.Data
