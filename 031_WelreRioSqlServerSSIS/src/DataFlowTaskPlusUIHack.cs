/*
 * Wraps another task UI and forwards Initialize, New and Delete to it unchanged. GetView checks
 * the current call stack by method name. When InitializeDtsTaskAndExpressionUISettings is a caller
 * and InitExpressionUI is not, it reads the non-public TaskHost and DesignerHost properties off
 * the wrapped UI by reflection, then builds and initializes a DataFlowTaskPlusUI from them and
 * returns its view. Otherwise it returns the wrapped UI's view. Dispose releases whichever of the
 * two UIs exist.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
    [TaskUILifetimeHint(TaskUILifetimeHint.Component)]
    sealed class DataFlowTaskPlusUIHack : IDtsTaskUI, IDisposable
    {
        /// <summary>
        /// The wrapped UI. Dispose casts it to IDisposable without a check, so it must implement
        /// that interface.
        /// </summary>
        IDtsTaskUI m_taskUIPlus;
        /// <summary>
        /// Set only by GetView on the stack-matched path; null before that and after Dispose.
        /// </summary>
        IDtsTaskUI m_taskUIDataFlow;

        public DataFlowTaskPlusUIHack(IDtsTaskUI taskUI)
        {
            m_taskUIPlus = taskUI;
        }

        public void Dispose()
        {
            // Both fields are nulled after disposal, so a second Dispose call does nothing.
            if (m_taskUIDataFlow != null)
            {
                ((DataFlowTaskPlusUI)m_taskUIDataFlow).Dispose();
                m_taskUIDataFlow = null;
            }
            if (m_taskUIPlus != null)
            {
                ((IDisposable)m_taskUIPlus).Dispose();
                m_taskUIPlus = null;
            }
        }

        public void Delete(IWin32Window parentWindow)
        {
            m_taskUIPlus.Delete(parentWindow);
        }

        public ContainerControl GetView()
        {
            ContainerControl ctrl = null;

            // Each call walks the whole stack, so this branch runs only when the first method name
            // is on the stack and the second is not.
            if (isCallerOldDataFlowUIFramework("InitializeDtsTaskAndExpressionUISettings") &&
                !isCallerOldDataFlowUIFramework("InitExpressionUI"))
            {

                TaskHost taskHost = (TaskHost)m_taskUIPlus.GetType().InvokeMember("TaskHost", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, m_taskUIPlus, new object[0]);
                IDesignerHost designHost = (IDesignerHost)m_taskUIPlus.GetType().InvokeMember("DesignerHost", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, m_taskUIPlus, new object[0]);

                m_taskUIDataFlow = new DataFlowTaskPlusUI();
                // The designer host serves as the service provider, since IDesignerHost extends
                // IServiceProvider.
                m_taskUIDataFlow.Initialize(taskHost, designHost);
                ctrl = m_taskUIDataFlow.GetView();
            }
            else
                ctrl = m_taskUIPlus.GetView();
            
            return ctrl;
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            m_taskUIPlus.Initialize(taskHost, serviceProvider);
        }

        public void New(IWin32Window parentWindow)
        {
            m_taskUIPlus.New(parentWindow);
        }
        
        /// <summary>
        /// Checks if the container (probably DtsTasksUI) contains the caller (probably DataFlowUI)
        /// </summary>
        bool isCallerOldDataFlowUIFramework(string containerMethodName)
        {
            bool bRes = false;

            StackFrame[] sfa = new StackTrace().GetFrames();
            // Only the method name is compared, not its declaring type, so a same-named method in
            // any class counts; the loop stops at the first match.
            for (int i = 0, count = sfa.Length; i < count; i++ )
                if (sfa[i].GetMethod().Name == containerMethodName)
                {
                    bRes = true;
                    break;
                }

            return bRes;
        }
    }
}
