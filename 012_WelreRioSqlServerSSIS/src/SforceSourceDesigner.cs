/*
 * Controls how the SforceSource component appears in the property grid. It shows or hides
 * properties according to the component's Mode and InputType values and refreshes the whole grid
 * when either value changes. Initialize registers custom attributes and caches both values.
 * OnComponentChanged compares the cached values with the current ones and calls
 * TypeDescriptor.Refresh if they differ. PreFilterProperties reads both values again, forcing
 * ObjectName input in Preview mode, before ShowProperies sets visibility.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	internal class SforceSourceDesigner : BaseComponentDesigner
	{
		private SforceSource.InputTypes	m_inputType;
		private SforceSource.ModeTypes	m_mode;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			ArrayList attribs;

			// force reload of whole page when changing the following properties
			attribs = new ArrayList(1);
			attribs.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["InputType"] = attribs;

			attribs = new ArrayList(1);
			// The Statement property gets a TextDialogAttribute, so it is edited in a dialog whose
			// title comes from the resources.
			attribs.Add(new TextDialogAttribute(
				Res.SforceSource.StatementTitle,
				null,
				"SQL"));
			CustomAttributes["Statement"] = attribs;

			m_inputType	= (SforceSource.InputTypes)GetProperty(dtsComponentObject, "InputType");
			m_mode		= _GetMode(dtsComponentObject);
		}

		/// <summary>
		/// used to detect property change and reload the whole property page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);

			if (e.Component == Component)
			{
				SforceSource.ModeTypes modeTypesCurrent = _GetMode(DtsComponentObject);
				// Mode and InputType are compared separately, and a change in either one triggers
				// a refresh so that the visibility chosen by ShowProperies is worked out again.
				if (m_mode != modeTypesCurrent)
				{
					TypeDescriptor.Refresh(Component);
					m_mode = modeTypesCurrent;
				}

				SforceSource.InputTypes inputTypesCurrent = (SforceSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
				if (m_inputType != inputTypesCurrent)
				{
					TypeDescriptor.Refresh(Component);
					m_inputType = inputTypesCurrent;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			m_mode = _GetMode(DtsComponentObject);

			// FORCE input type to object when mode is preview.
			if (m_mode == SforceSource.ModeTypes.Preview)
				SetProperty(DtsComponentObject, "InputType", SforceSource.InputTypes.ObjectName);

			// InputType is read after the forced set, so in Preview mode the cached value is
			// ObjectName.
			m_inputType		= (SforceSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
			ShowProperies();
			
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// BatchSize shows only in Regular mode. Object and ObjectFilter show only for
			// ObjectName input, and Statement shows only for Statement input, so in Preview mode
			// Statement ends up hidden.
			ShowProperty("BatchSize", m_mode == SforceSource.ModeTypes.Regular);
			ShowProperty("Object", m_inputType == SforceSource.InputTypes.ObjectName);
			ShowProperty("Statement", m_inputType == SforceSource.InputTypes.Statement);
			ShowProperty("ObjectFilter", m_inputType == SforceSource.InputTypes.ObjectName);
		}

		private SforceSource.ModeTypes _GetMode(IDTSComponentMetaData90 metadata)
		{
			// If GetProperty returns null for Mode, the method returns Regular, so BatchSize stays
			// visible.
			SforceSource.ModeTypes accessMode = SforceSource.ModeTypes.Regular;
			object o = GetProperty(metadata, "Mode");
			if (o != null)
			{
				accessMode = (SforceSource.ModeTypes) o;
			}
			return accessMode;
		}
	}
}
