/*
 * Browser load handler that stops the Backspace key from navigating back.
 */
using DotNetBrowser;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class ExtendedLoadHandler : DefaultLoadHandler
  {
    public ExtendedLoadHandler() : base ()
    {
    }

    public override bool CanNavigateOnBackspace()
    {
      return false;
    }
  }
}
