// Stand-in for the DotNetBrowser embedded browser: the page-load handler base the editors extend.
namespace DotNetBrowser
{
    /// <summary>Decides how the embedded browser loads and navigates; by default it allows everything.</summary>
    public class DefaultLoadHandler
    {
        public virtual bool CanNavigateOnBackspace() => true;
    }
}
