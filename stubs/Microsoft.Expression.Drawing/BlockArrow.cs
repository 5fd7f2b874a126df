// Stand-in for Microsoft.Expression.Shapes.BlockArrow (Microsoft.Expression.Drawing): a block arrow
// filling its Width x Height and pointing to its Orientation; Fill, Stroke, Opacity and the rest are
// WPF's own Shape members.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    public enum ArrowOrientation
    {
        Left,
        Right,
        Up,
        Down
    }

    public sealed class BlockArrow : Shape
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(ArrowOrientation), typeof(BlockArrow),
            new FrameworkPropertyMetadata(ArrowOrientation.Right, FrameworkPropertyMetadataOptions.AffectsRender));

        public BlockArrow()
        {
            Stretch = Stretch.Fill;
        }

        public ArrowOrientation Orientation
        {
            get { return (ArrowOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double w = double.IsNaN(Width) ? Math.Max(ActualWidth, 1) : Width;
                double h = double.IsNaN(Height) ? Math.Max(ActualHeight, 1) : Height;
                bool across = Orientation == ArrowOrientation.Left || Orientation == ArrowOrientation.Right;
                // Drawn pointing right along the long side, then turned: the head takes the full
                // thickness and half of it in length, the body half the thickness.
                double length = across ? w : h, thick = across ? h : w;
                // The head and body proportions are fixed here: the head is half the thickness
                // long and the body is half the thickness wide. The real BlockArrow sets these
                // through its ArrowheadAngle and ArrowBodySize properties.
                double head = Math.Min(length, thick / 2);
                Point[] points =
                {
                    new Point(0, thick / 4), new Point(length - head, thick / 4), new Point(length - head, 0),
                    new Point(length, thick / 2), new Point(length - head, thick), new Point(length - head, thick * 3 / 4),
                    new Point(0, thick * 3 / 4)
                };
                var figure = new PathFigure { StartPoint = Turn(points[0], length, thick), IsClosed = true, IsFilled = true };
                for (int i = 1; i < points.Length; i++)
                {
                    figure.Segments.Add(new LineSegment(Turn(points[i], length, thick), true));
                }

                return new PathGeometry(new[] { figure });
            }
        }

        private Point Turn(Point p, double length, double thick)
        {
            switch (Orientation)
            {
                case ArrowOrientation.Left:
                    return new Point(length - p.X, p.Y);
                case ArrowOrientation.Down:
                    return new Point(p.Y, p.X);
                case ArrowOrientation.Up:
                    return new Point(p.Y, length - p.X);
                default:
                    return p;
            }
        }
    }
}
