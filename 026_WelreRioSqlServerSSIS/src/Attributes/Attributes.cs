/*
 * Declares attributes for properties, each allowed once per property and declared inheritable;
 * they do nothing themselves and only keep their constructor arguments for reading back through
 * getters. Three of them store the name of another member as a string, so that member can be
 * looked up by name. VariableAttribute carries no data and only marks a property.
 */
using System;
using WelreRio.SqlServer.SSIS.Design;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS.Attributes
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ConnectionAttribute : Attribute
    {
        private string collectionTypePropertyName;

        /// <summary>
        /// The name is kept as given. SftpView passes names of hidden string-array properties, such
        /// as FtpConnectionType.
        /// </summary>
        public ConnectionAttribute(string collectionTypePropertyName) { this.collectionTypePropertyName = collectionTypePropertyName; }
        public string CollectionTypePropertyName { get { return this.collectionTypePropertyName; } }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class VariableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ListAttribute : Attribute
    {
        private string memberName;

        public ListAttribute(string memberName) { this.memberName = memberName; }
        public string MemberName { get { return this.memberName; } }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class FtpRemoteBrowserDialogAttribute : Attribute
    {
        private string connectionPropertyName;
        private bool isRemoteFile;

        /// <summary>
        /// Neither argument is checked, so a name that matches no property is accepted here.
        /// </summary>
        public FtpRemoteBrowserDialogAttribute(string connectionPropertyName, bool isRemoteFile)
        {
            this.connectionPropertyName = connectionPropertyName;
            this.isRemoteFile = isRemoteFile;
        }
        public string ConnectionPropertyName { get { return this.connectionPropertyName; } }
        public bool IsRemoteFile { get { return this.isRemoteFile; } }
    }
}
