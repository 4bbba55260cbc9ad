/*
 * Wraps an IDTSTaskInfo100 so that every task and help property is read from the wrapped object
 * except UITypeName, which returns the string given to the constructor. An instance can therefore
 * stand in wherever task info is read, changing only the reported UI type name.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.VS
{
    class TaskInfoHack : IDTSTaskInfo100
    {
        /// <summary>
        /// Neither argument is checked; a null tiOriginal fails only on the first forwarded read.
        /// </summary>
        public TaskInfoHack(IDTSTaskInfo100 tiOriginal, string UITypeName)
        {
            _tiOriginal = tiOriginal;
            _UITypeName = UITypeName;
        }

        #region IDTSTaskInfo100 Members

        public string FileName
        {
            get { return _tiOriginal.FileName; }
        }

        public string FileNameVersionString
        {
            get { return _tiOriginal.FileNameVersionString; }
        }

        public string IconFile
        {
            get { return _tiOriginal.IconFile; }
        }

        public string IconResource
        {
            get { return _tiOriginal.IconResource; }
        }

        public string TaskContact
        {
            get { return _tiOriginal.TaskContact; }
        }

        public string TaskType
        {
            get { return _tiOriginal.TaskType; }
        }

        /// <summary>
        /// The one property not forwarded: the constructor's string is returned as given, null
        /// included.
        /// </summary>
        public string UITypeName
        {
            get { return _UITypeName; }
        }

        #endregion

        #region IDTSHelpInfo100 Members

        public string HelpCollection
        {
            get { return _tiOriginal.HelpCollection; }
        }

        public string HelpKeyword
        {
            get { return _tiOriginal.HelpKeyword; }
        }

        public string SamplesTag
        {
            get { return _tiOriginal.SamplesTag; }
        }

        #endregion

        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInfo100 _tiOriginal;
        string _UITypeName;
    }
}
