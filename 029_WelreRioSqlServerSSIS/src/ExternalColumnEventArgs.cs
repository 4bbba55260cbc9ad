/*
 * Event arguments that carry one settable DataFlowObject, which stays null until assigned.
 */
using System;

using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
  public class ExternalColumnEventArgs : EventArgs
  {
    private DataFlowObject dataFlowObject;

    public ExternalColumnEventArgs() : base ()
    {
    }

    public DataFlowObject DataFlowObject
    {
      get => dataFlowObject;
      set => dataFlowObject = value;
    }

  }
}
