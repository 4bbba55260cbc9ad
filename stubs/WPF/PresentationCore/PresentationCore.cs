// Stand-in for WPF's PresentationCore (not served for Mono): the members the editors call, over a plain tree of
// elements; nothing is drawn, no input reaches an element.
using System;
using System.Collections.Generic;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PresentationFramework")]

namespace System.Windows
{
    public interface IInputElement
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public enum TextWrapping
    {
        WrapWithOverflow,
        NoWrap,
        Wrap
    }

    public struct FontStyle
    {
        readonly int style;

        internal FontStyle(int style)
        {
            this.style = style;
        }
    }

    public static class FontStyles
    {
        public static FontStyle Italic => new FontStyle(2);
    }

    /// <summary>An element of the tree: its parent and children are what VisualTreeHelper walks.</summary>
    public class UIElement : DependencyObject, IInputElement
    {
        internal UIElement VisualParent;

        internal virtual IList<UIElement> VisualChildren => Array.Empty<UIElement>();

        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public event Input.MouseButtonEventHandler MouseLeftButtonUp;

        public void InvalidateVisual()
        {
        }

        /// <summary>Makes an element the parent of a child that is an element.</summary>
        internal static void Adopt(UIElement parent, object child)
        {
            if (child is UIElement element)
                element.VisualParent = parent;
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public static class Keyboard
    {
        /// <summary>No WPF element takes the keyboard here.</summary>
        public static IInputElement FocusedElement => null;
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public static class Brushes
    {
        public static SolidColorBrush Black { get; } = new SolidColorBrush(new Color());
        public static SolidColorBrush White { get; } = new SolidColorBrush(new Color { R = 255, G = 255, B = 255 });
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public abstract class Transform : DependencyObject
    {
    }

    public sealed class ScaleTransform : Transform
    {
        public ScaleTransform(double scaleX, double scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public double ScaleX { get; }
        public double ScaleY { get; }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) => (reference as UIElement)?.VisualParent;

        public static int GetChildrenCount(DependencyObject reference) => (reference as UIElement)?.VisualChildren.Count ?? 0;

        public static DependencyObject GetChild(DependencyObject reference, int childIndex) => ((UIElement)reference).VisualChildren[childIndex];
    }
}
