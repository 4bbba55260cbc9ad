// Stand-in for the SSIS designer: help keywords, the editors' error collection and the connection-manager helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.SqlServer.Dts.Design
{
    /// <summary>Names the help topic (F1 keyword) of an editor or object.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class HelpContextAttribute : Attribute
    {
        public HelpContextAttribute(string f1Keyword)
        {
            F1Keyword = f1Keyword;
        }

        public string F1Keyword { get; }
    }

    /// <summary>Collects the errors and warnings an object raises while an editor works on it.</summary>
    public interface IErrorCollectionService
    {
        ICollection GetErrors();
        ICollection GetWarnings();
        string GetErrorMessage();
        string GetWarningMessage();
        void ClearErrors();
        void ClearWarnings();
    }

    /// <summary>Plain error collection: gathers the OnError / OnWarning events of the objects edited.</summary>
    public class ErrorCollectionService : DefaultEvents, IErrorCollectionService
    {
        readonly List<string> errors = new List<string>();
        readonly List<string> warnings = new List<string>();

        public ICollection GetErrors() => errors.ToArray();
        public ICollection GetWarnings() => warnings.ToArray();
        public string GetErrorMessage() => string.Join(Environment.NewLine, errors);
        public string GetWarningMessage() => string.Join(Environment.NewLine, warnings);
        public void ClearErrors() => errors.Clear();
        public void ClearWarnings() => warnings.Clear();

        public void AddError(string message) => errors.Add(message);
        public void AddWarning(string message) => warnings.Add(message);

        public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
        {
            errors.Add(description);
            return false;
        }

        public override void OnWarning(DtsObject source, int warningCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
        {
            warnings.Add(description);
        }
    }
}
