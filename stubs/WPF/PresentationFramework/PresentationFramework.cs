// Stand-in for WPF's PresentationFramework (not served for Mono): the controls and members the editors call, as a
// plain tree of elements (panels hold children, a border or content control holds one); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public struct Thickness
    {
        public Thickness(double uniformLength)
        {
            Left = Top = Right = Bottom = uniformLength;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Transform LayoutTransform { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public Thickness BorderThickness { get; set; }
        public double FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
    }

    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(this, value);
            }
        }

        internal override IList<UIElement> VisualChildren => content is UIElement e ? new[] { e } : base.VisualChildren;
    }

    public class ContentPresenter : FrameworkElement
    {
        object content;

        public object Content
        {
            get => content;
            set
            {
                content = value;
                Adopt(this, value);
            }
        }

        internal override IList<UIElement> VisualChildren => content is UIElement e ? new[] { e } : base.VisualChildren;
    }

    public class TextBox : Control
    {
        public string Text { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class Decorator : FrameworkElement
    {
        UIElement child;

        public UIElement Child
        {
            get => child;
            set
            {
                child = value;
                Adopt(this, value);
            }
        }

        internal override IList<UIElement> VisualChildren => child != null ? new[] { child } : base.VisualChildren;
    }

    public class Border : Decorator
    {
        public Brush Background { get; set; }
    }

    public abstract class Panel : FrameworkElement
    {
        protected Panel()
        {
            Children = new UIElementCollection(this);
        }

        public Brush Background { get; set; }

        public UIElementCollection Children { get; }

        internal override IList<UIElement> VisualChildren => Children.Items;
    }

    public class StackPanel : Panel
    {
    }

    public class DockPanel : Panel
    {
    }

    public class Grid : Panel
    {
    }

    public class UIElementCollection
    {
        readonly UIElement parent;
        internal readonly List<UIElement> Items = new List<UIElement>();

        internal UIElementCollection(UIElement parent)
        {
            this.parent = parent;
        }

        public int Add(UIElement element)
        {
            Items.Add(element);
            UIElement.Adopt(parent, element);
            return Items.Count - 1;
        }

        public void Remove(UIElement element)
        {
            if (Items.Remove(element))
                UIElement.Adopt(null, element);
        }
    }
}
