/*
 * Design-time designer that shows or hides one component property depending on an action value of
 * type NavDestination.ActionTypes. Initialize tags the action's key so that any change to it
 * refreshes all properties, and it caches the current value. OnComponentChanged refreshes the type
 * descriptor only when that value differs from the cache. PreFilterProperties rereads the value
 * and sets visibility before base filtering runs.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
   // Summary description for NavDestinationDesigner.
   sealed class NavDestinationDesigner : BaseComponentDesigner
   {
      #region NavDestinationDesigner Members

      /// <summary>
      /// Last action value seen; OnComponentChanged compares against it to detect a change.
      /// </summary>
      NavDestination.ActionTypes Action;

      #endregion

      #region Constructors and Destructor

      public NavDestinationDesigner()
      {
      }

      #endregion

      #region IDtsComponentUI Interface

      protected override void Initialize(IDTSComponentMetaData100 metadata)
      {
         base.Initialize(metadata);

         ArrayList list = new ArrayList(1);

         // RefreshPropertiesAttribute.All makes the property grid requery every property whenever
         // the keyed property changes.
         list.Add(RefreshPropertiesAttribute.All);

         base.CustomAttributes[i.S.A.ha(1031303057)]= list;

         Action = (NavDestination.ActionTypes) GetProperty(metadata, i.S.A.ha(1031303057));
      }

      #endregion

      #region Event handlers

      protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
      {
         base.OnComponentChanged(sender, e);

         // Changes to other components are ignored.
         if (e.Component != Component)
            return;

         NavDestination.ActionTypes action = (NavDestination.ActionTypes) GetProperty(base.DtsComponentObject, i.S.A.ha(1031303057));

         if (Action != action)
         {
            // Forces the property list to be rebuilt, so visibility is recomputed for the new
            // action.
            TypeDescriptor.Refresh(Component);
            Action = action;
         }
      }

      protected override void PreFilterProperties(IDictionary properties)
      {
         Action = (NavDestination.ActionTypes) GetProperty(base.DtsComponentObject, i.S.A.ha(1031303057));

         ShowProperties();

         base.PreFilterProperties(properties);
      }

      #endregion

      #region Implementation details

      protected void ShowProperties()
      {
         // Shown only for Insert or Update; for example, Update shows it and any other action
         // hides it.
         ShowProperty(i.S.A.ha(1031278244), Action == NavDestination.ActionTypes.Insert || Action == NavDestination.ActionTypes.Update);
      }

      #endregion
   }
}
