using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NameFilter
    {
        public MatchCriterion MatchCriterion
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NameRangeFilter
    {
        public string FromName
        {
            get;
            set;
        }

        public string ToName
        {
            get;
            set;
        }
    }

    public enum MatchCriterion
    {
        StartsWith,
        Contains,
        EndsWith,
    }

    public enum ActiveStatus
    {
        ActiveOnly,
        InactiveOnly,
        All,
    }
}
