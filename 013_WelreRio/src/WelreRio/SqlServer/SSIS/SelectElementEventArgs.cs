/*
 * Event data that hands a handler a list of element names and lets the handler report its choice
 * through SelectedElementName.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS {
  public class SelectElementEventArgs : EventArgs {
    private string _selectedElementName;
    private readonly List<string> _elementNames;

    public SelectElementEventArgs(List<string> elementNames) {
      // Keeps the caller's list reference rather than a copy, so later changes to the list are
      // seen by both sides.
      _elementNames = elementNames;
    }

    public List<string> ElementNames {
      get { return _elementNames; }
    }

    public string SelectedElementName {
      get { return _selectedElementName; }
      set { _selectedElementName = value; }
    }
  }
}
