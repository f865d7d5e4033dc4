/*
 * Builds a small semi-transparent triangle that acts as a drag grip for resizing a window.
 * Pressing the left button on it starts a drag and captures the mouse, each move adds the
 * pointer's travel to the window's width and height, and releasing ends the drag. The grip aligns
 * to its container's bottom-right corner, and GetPolygon hands it out for placement.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ResizeElement
{
    public class ResizePolygon
    {
        private Window _parentWindow;
        private Polygon _polygon;
        private bool isResizing;
        private Point lastMousePosition;

        public ResizePolygon(Window parentWindow)
        {
            _parentWindow = parentWindow;
            _polygon = new Polygon
            {
                Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF2B2B2B")),
                Stroke = Brushes.Black,
                StrokeThickness = 0,
                Cursor = Cursors.SizeNWSE,
                Opacity = 0.7,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            // The three points make a 10-by-10 right triangle whose right angle sits at the
            // bottom-right.
            _polygon.Points.Add(new Point(10, 0));
            _polygon.Points.Add(new Point(10, 10));
            _polygon.Points.Add(new Point(0, 10));

            _polygon.MouseMove += _polygon_MouseMove;
            _polygon.MouseLeftButtonDown += _polygon_MouseLeftButtonDown;
            _polygon.MouseLeftButtonUp += _polygon_MouseLeftButtonUp;

        }

        private void _polygon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isResizing)
            {
                isResizing = false;
                Mouse.Capture(null);
            }
        }

        private void _polygon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                isResizing = true;
                lastMousePosition = e.GetPosition(_parentWindow);
                // Capturing the mouse keeps MouseMove and MouseLeftButtonUp arriving at the grip
                // even when a fast drag leaves its 10-pixel area.
                Mouse.Capture((Polygon)sender);
            }
        }

        private void _polygon_MouseMove(object sender, MouseEventArgs e)
        {
            if (isResizing)
            {
                Point currentPosition = e.GetPosition(_parentWindow);
                // Each move applies only the travel since the previous event, e.g. width 400 with
                // the pointer going from x 390 to 405 becomes 415.
                double newWidth = _parentWindow.Width + (currentPosition.X - lastMousePosition.X);
                double newHeight = _parentWindow.Height + (currentPosition.Y - lastMousePosition.Y);

                // Each axis changes only if its new value exceeds 100, so one dimension can stop
                // at its limit while the other still follows the mouse.
                if (newWidth > 100)
                    _parentWindow.Width = newWidth;
                if (newHeight > 100)
                    _parentWindow.Height = newHeight;

                // Updated even when a size was rejected, so travel below the limit is discarded
                // rather than accumulated.
                lastMousePosition = currentPosition;
            }
        }

        public Polygon GetPolygon()
        {
            return _polygon;
        }
        /// <summary>
        /// Appends to the shape's outline, changing the grip's form after construction.
        /// </summary>
        public void AddPoint(Point point)
        {
            _polygon.Points.Add(point);
        }
    }
}
