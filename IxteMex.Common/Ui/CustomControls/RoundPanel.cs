/*
 * Lays children out on a circle at equal angles, starting at StartAngle and going clockwise on
 * screen. Each child gets a square slot sized so that the slots reach the edge of the smaller side
 * of the panel. With RotateItems on, each child is also turned by its own angle around its centre.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using IxteMex.Common.Extensions;

#endregion

namespace IxteMex.Common.Ui.CustomControls {
    public sealed class RoundPanel : Panel {
        #region Dependency properties

        /// <summary>
        /// The default of −90 degrees puts the first child at the top, because screen y grows
        /// downward.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(
            "StartAngle", typeof (double), typeof (RoundPanel), new PropertyMetadata(-90.0));

        public static readonly DependencyProperty RotateItemsProperty = DependencyProperty.Register(
            "RotateItems", typeof (bool), typeof (RoundPanel), new PropertyMetadata(true));

        #endregion

        public double StartAngle {
            get { return (double) GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public bool RotateItems {
            get { return (bool) GetValue(RotateItemsProperty); }
            set { SetValue(RotateItemsProperty, value.ToBoxedBool()); }
        }

        protected override Size MeasureOverride(Size availableSize) {
            // Half the angle between neighbours. r is the distance from the panel centre to a
            // slot's centre and d is half a slot's side, chosen so r + d is half the smaller side.
            // For example, 4 children in a 200×200 panel give a = π/4, tan = 1, r = 50 and d = 50,
            // so the four 100×100 slots fill the quadrants.
            double a = Math.PI/InternalChildren.Count;
            double tan = Math.Tan(a);
            double r = Math.Min(availableSize.Width, availableSize.Height)/(2.0*(1.0 + tan));
            double d = r*tan;

            var size = new Size(2.0*d, 2.0*d);
            double angle = StartAngle*Math.PI/180.0;
            // Subtracting d makes centre + childPosition the top-left corner of a slot centred on
            // the circle.
            var center = new Vector(availableSize.Width/2.0 - d, availableSize.Height/2.0 - d);

            foreach (UIElement child in InternalChildren) {
                var childPosition = new Vector(r*Math.Cos(angle), r*Math.Sin(angle));
                var childScreenPosition = center + childPosition;
                var childRect = new Rect(new Point(childScreenPosition.X, childScreenPosition.Y), size);
                // Children are measured only at the slot size; the slot position matters only in
                // ArrangeOverride.
                child.Measure(childRect.Size);
                angle += 2.0*a;
            }

            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            double a = Math.PI/InternalChildren.Count;
            double tan = Math.Tan(a);
            double r = Math.Min(finalSize.Width, finalSize.Height)/(2.0*(1.0 + tan));
            double d = r*tan;

            var size = new Size(2.0*d, 2.0*d);
            double angle = StartAngle*Math.PI/180.0;
            var center = new Vector(finalSize.Width/2.0 - d, finalSize.Height/2.0 - d);

            foreach (UIElement child in InternalChildren) {
                var childPosition = new Vector(r*Math.Cos(angle), r*Math.Sin(angle));
                var childScreenPosition = center + childPosition;
                var childRect = new Rect(new Point(childScreenPosition.X, childScreenPosition.Y), size);
                child.Arrange(childRect);

                // Rotates each child by its slot angle in degrees about its centre. When
                // RotateItems is false, any existing transform is left as it is.
                if (RotateItems) {
                    child.RenderTransform = new RotateTransform(angle*180.0/Math.PI);
                    child.RenderTransformOrigin = new Point(0.5, 0.5);
                }
                angle += 2.0*a;
            }

            return base.ArrangeOverride(finalSize);
        }
    }
}
