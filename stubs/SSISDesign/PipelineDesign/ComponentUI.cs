// Stand-in for the SSIS designer: the editor contract of data-flow components and its plain base.
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.SqlServer.Dts.Pipeline.Design
{
    /// <summary>The editor of a data-flow component, named by the component's UITypeName.</summary>
    public interface IDtsComponentUI
    {
        void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider);
        void New(IWin32Window parentWindow);
        bool Edit(IWin32Window parentWindow, Variables variables, Connections connections);
        void Delete(IWin32Window parentWindow);
        void Help(IWin32Window parentWindow);
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    using Microsoft.SqlServer.Dts.Pipeline.Design;

    /// <summary>Base of a component's editor: keeps the component, the designer's services and the last error.</summary>
    public abstract class DtsComponentUI : IDtsComponentUI
    {
        string errorMessage;

        protected IDTSComponentMetaData100 ComponentObject { get; private set; }
        protected IServiceProvider ServiceProvider { get; private set; }
        protected Variables Variables { get; private set; }
        protected Connections Connections { get; private set; }

        IDTSDesigntimeComponent100 designtimeComponent;

        /// <summary>The component's design-time instance (one handed in by the advanced editor, else made from the metadata).</summary>
        protected IDTSDesigntimeComponent100 DesigntimeComponent
        {
            get { return designtimeComponent ?? ComponentObject?.Instantiate(); }
            set { designtimeComponent = value; }
        }

        public virtual void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
        {
            ComponentObject = dtsComponentMetadata;
            ServiceProvider = serviceProvider;
        }

        public virtual void New(IWin32Window parentWindow)
        {
            OnComponentAdded();
        }

        /// <summary>Runs when the component has just been added to the data flow.</summary>
        protected virtual void OnComponentAdded()
        {
        }

        public virtual bool Edit(IWin32Window parentWindow, Variables variables, Connections connections)
        {
            Variables = variables;
            Connections = connections;
            ClearError();
            try
            {
                return EditImpl(parentWindow);
            }
            catch (Exception e)
            {
                ReportError(e);
                return false;
            }
        }

        public virtual void Delete(IWin32Window parentWindow)
        {
        }

        public virtual void Help(IWin32Window parentWindow)
        {
        }

        protected abstract bool EditImpl(IWin32Window parentControl);

        protected void ClearError() => errorMessage = null;

        protected string GetErrorMessage() => errorMessage;

        protected virtual void ReportError(Exception e)
        {
            errorMessage = e?.Message;
            if (e != null)
                MessageBox.Show(e.Message, ComponentObject?.Name ?? "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
