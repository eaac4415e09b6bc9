// Stand-in for the Windows Runtime's dialogs, XAML elements and geometry: a dialog writes its text to standard
// output, and an element that no window lays out sits at the origin with no size.
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Popups
{
    public enum Placement
    {
        Left
    }

    public class MessageDialog
    {
        private readonly string content;

        public MessageDialog(string content)
        {
            this.content = content;
        }

        public Task ShowAsync()
        {
            Console.WriteLine(content);
            return Task.CompletedTask;
        }
    }
}

namespace Windows.UI.Xaml
{
    public class FrameworkElement
    {
        public double ActualHeight { get; }

        public GeneralTransform TransformToVisual(FrameworkElement visual)
        {
            return new GeneralTransform();
        }
    }
}

namespace Windows.UI.Xaml.Media
{
    /// <summary>The identity transform.</summary>
    public class GeneralTransform
    {
        public Point TransformPoint(Point point)
        {
            return point;
        }
    }
}

namespace Windows.Foundation
{
    public struct Point
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }

    public struct Rect
    {
        public Rect(Point point, Size size)
        {
            X = point.X;
            Y = point.Y;
            Width = size.Width;
            Height = size.Height;
        }

        public double X { get; }

        public double Y { get; }

        public double Width { get; }

        public double Height { get; }
    }
}
