namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public event CreateGLUnitAccountCompletedEventHandler CreateGLUnitAccountCompleted;
        
        public event CreateGLVariableAllocationAccountCompletedEventHandler CreateGLVariableAllocationAccountCompleted;
        
        public event GetGLTransactionListCompletedEventHandler GetGLTransactionListCompleted;
        
        public event GetGLAccountCategoryListCompletedEventHandler GetGLAccountCategoryListCompleted;
        
        public event GetGLPostingAccountListCompletedEventHandler GetGLPostingAccountListCompleted;
        
        public event GetGLUnitAccountListCompletedEventHandler GetGLUnitAccountListCompleted;
        
        public event GetGLAccountListCompletedEventHandler GetGLAccountListCompleted;
        
        public event GetGLFixedAllocationAccountListCompletedEventHandler GetGLFixedAllocationAccountListCompleted;
        
        public event GetGLVariableAllocationAccountListCompletedEventHandler GetGLVariableAllocationAccountListCompleted;
        
        public event GetGLTransactionByKeyCompletedEventHandler GetGLTransactionByKeyCompleted;
        
        public event GetGLPostedTransactionByKeyCompletedEventHandler GetGLPostedTransactionByKeyCompleted;
        
        public event GetGLPostingAccountByKeyCompletedEventHandler GetGLPostingAccountByKeyCompleted;
        
        public event GetGLUnitAccountByKeyCompletedEventHandler GetGLUnitAccountByKeyCompleted;
        
        public event GetGLAccountByKeyCompletedEventHandler GetGLAccountByKeyCompleted;
        
        public event GetGLFixedAllocationAccountByKeyCompletedEventHandler GetGLFixedAllocationAccountByKeyCompleted;
        
        public event GetGLVariableAllocationAccountByKeyCompletedEventHandler GetGLVariableAllocationAccountByKeyCompleted;
        
        public event DeleteSkillSetCompletedEventHandler DeleteSkillSetCompleted;
        
        public event DeleteApplicantWorkHistoryCompletedEventHandler DeleteApplicantWorkHistoryCompleted;
        
        public event GetApplicantSkillByKeyCompletedEventHandler GetApplicantSkillByKeyCompleted;
        
        public event GetApplicantSkillListCompletedEventHandler GetApplicantSkillListCompleted;
        
        public event CreateApplicantSkillCompletedEventHandler CreateApplicantSkillCompleted;
        
        public event UpdateApplicantSkillCompletedEventHandler UpdateApplicantSkillCompleted;
        
        public event DeleteApplicantSkillCompletedEventHandler DeleteApplicantSkillCompleted;
        
        public event GetEmployeeByKeyCompletedEventHandler GetEmployeeByKeyCompleted;
        
        public event GetEmployeeListCompletedEventHandler GetEmployeeListCompleted;
        
        public event CreateEmployeeCompletedEventHandler CreateEmployeeCompleted;
    }
}
