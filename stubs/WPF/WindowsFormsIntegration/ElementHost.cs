// Stand-in for WPF's WindowsFormsIntegration (not served for Mono): ElementHost, a plain Windows Forms control that
// holds its WPF child and draws nothing (there is no WPF to render it).
using System.Reflection;
using System.Windows;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
    }
}
