// Stand-in for the SSIS project system inside Visual Studio: the hierarchy of one open .dtproj with its package files.
using System;
using System.Collections.Generic;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.DataTransformationServices.Project
{
    /// <summary>An open SSIS project: the root item is the .dtproj, its children are the package files.</summary>
    public class DtsProjectHierarchy : IVsHierarchy
    {
        const int S_OK = 0, E_FAIL = unchecked((int)0x80004005), E_NOTIMPL = unchecked((int)0x80004001);
        const uint Root = 0xFFFFFFFE, Nil = 0xFFFFFFFF;
        readonly List<string> items = new List<string>();

        public DtsProjectHierarchy(string projectFile, params string[] packageFiles)
        {
            ProjectFile = projectFile;
            items.AddRange(packageFiles);
        }

        public string ProjectFile { get; }

        public string Name => System.IO.Path.GetFileName(ProjectFile);

        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = null;
            switch (propid)
            {
                case (int)__VSHPROPID.VSHPROPID_Name:
                    pvar = itemid == Root ? Name : itemid < items.Count ? System.IO.Path.GetFileName(items[(int)itemid]) : null;
                    break;
                case (int)__VSHPROPID.VSHPROPID_FirstVisibleChild:
                    pvar = itemid == Root && items.Count > 0 ? 0 : unchecked((int)Nil);
                    break;
                case (int)__VSHPROPID.VSHPROPID_NextVisibleSibling:
                    pvar = itemid != Root && itemid + 1 < items.Count ? (int)(itemid + 1) : unchecked((int)Nil);
                    break;
                default:
                    return E_NOTIMPL;
            }
            return pvar == null ? E_FAIL : S_OK;
        }

        public int GetCanonicalName(uint itemid, out string pbstrName)
        {
            pbstrName = itemid == Root ? ProjectFile : itemid < items.Count ? items[(int)itemid] : null;
            return pbstrName == null ? E_FAIL : S_OK;
        }

        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
        {
            ppHierarchyNested = IntPtr.Zero;
            pitemidNested = Nil;
            return E_FAIL;
        }

        public int SetSite(IServiceProvider psp) => S_OK;
        public int GetSite(out IServiceProvider ppSP) { ppSP = null; return E_NOTIMPL; }
        public int QueryClose(out int pfCanClose) { pfCanClose = 1; return S_OK; }
        public int Close() => S_OK;
        public int GetGuidProperty(uint itemid, int propid, out Guid pguid) { pguid = Guid.Empty; return E_NOTIMPL; }
        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid) => E_NOTIMPL;
        public int SetProperty(uint itemid, int propid, object var) => E_NOTIMPL;
        public int ParseCanonicalName(string pszName, out uint pitemid) { pitemid = Nil; return E_NOTIMPL; }
        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie) { pdwCookie = 0; return E_NOTIMPL; }
        public int UnadviseHierarchyEvents(uint dwCookie) => E_NOTIMPL;
        public int Unused0() => E_NOTIMPL;
        public int Unused1() => E_NOTIMPL;
        public int Unused2() => E_NOTIMPL;
        public int Unused3() => E_NOTIMPL;
        public int Unused4() => E_NOTIMPL;
    }
}
