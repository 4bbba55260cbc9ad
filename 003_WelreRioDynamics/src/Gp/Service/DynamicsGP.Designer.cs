namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private CreateGLUnitAccountCompletedEventHandler createGLUnitAccountCompleted;
        private CreateGLVariableAllocationAccountCompletedEventHandler createGLVariableAllocationAccountCompleted;
        private GetGLTransactionListCompletedEventHandler getGLTransactionListCompleted;
        private GetGLAccountCategoryListCompletedEventHandler getGLAccountCategoryListCompleted;
        private GetGLPostingAccountListCompletedEventHandler getGLPostingAccountListCompleted;
        private GetGLUnitAccountListCompletedEventHandler getGLUnitAccountListCompleted;
        private GetGLAccountListCompletedEventHandler getGLAccountListCompleted;
        private GetGLFixedAllocationAccountListCompletedEventHandler getGLFixedAllocationAccountListCompleted;
        private GetGLVariableAllocationAccountListCompletedEventHandler getGLVariableAllocationAccountListCompleted;
        private GetGLTransactionByKeyCompletedEventHandler getGLTransactionByKeyCompleted;
        private GetGLPostedTransactionByKeyCompletedEventHandler getGLPostedTransactionByKeyCompleted;
        private GetGLPostingAccountByKeyCompletedEventHandler getGLPostingAccountByKeyCompleted;
        private GetGLUnitAccountByKeyCompletedEventHandler getGLUnitAccountByKeyCompleted;
        private GetGLAccountByKeyCompletedEventHandler getGLAccountByKeyCompleted;
        private GetGLFixedAllocationAccountByKeyCompletedEventHandler getGLFixedAllocationAccountByKeyCompleted;
        private GetGLVariableAllocationAccountByKeyCompletedEventHandler getGLVariableAllocationAccountByKeyCompleted;
        private DeleteSkillSetCompletedEventHandler deleteSkillSetCompleted;
        private DeleteApplicantWorkHistoryCompletedEventHandler deleteApplicantWorkHistoryCompleted;
        private GetApplicantSkillByKeyCompletedEventHandler getApplicantSkillByKeyCompleted;
        private GetApplicantSkillListCompletedEventHandler getApplicantSkillListCompleted;
        private CreateApplicantSkillCompletedEventHandler createApplicantSkillCompleted;
        private UpdateApplicantSkillCompletedEventHandler updateApplicantSkillCompleted;
        private DeleteApplicantSkillCompletedEventHandler deleteApplicantSkillCompleted;
        private GetEmployeeByKeyCompletedEventHandler getEmployeeByKeyCompleted;
        private GetEmployeeListCompletedEventHandler getEmployeeListCompleted;
        private CreateEmployeeCompletedEventHandler createEmployeeCompleted;

        public event CreateGLUnitAccountCompletedEventHandler CreateGLUnitAccountCompleted {
            add {
                CreateGLUnitAccountCompletedEventHandler handler = this.createGLUnitAccountCompleted;
                CreateGLUnitAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLUnitAccountCompletedEventHandler newHandler = (CreateGLUnitAccountCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createGLUnitAccountCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateGLUnitAccountCompletedEventHandler handler = this.createGLUnitAccountCompleted;
                CreateGLUnitAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLUnitAccountCompletedEventHandler newHandler = (CreateGLUnitAccountCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createGLUnitAccountCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event CreateGLVariableAllocationAccountCompletedEventHandler CreateGLVariableAllocationAccountCompleted {
            add {
                CreateGLVariableAllocationAccountCompletedEventHandler handler = this.createGLVariableAllocationAccountCompleted;
                CreateGLVariableAllocationAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLVariableAllocationAccountCompletedEventHandler newHandler = (CreateGLVariableAllocationAccountCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createGLVariableAllocationAccountCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateGLVariableAllocationAccountCompletedEventHandler handler = this.createGLVariableAllocationAccountCompleted;
                CreateGLVariableAllocationAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLVariableAllocationAccountCompletedEventHandler newHandler = (CreateGLVariableAllocationAccountCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createGLVariableAllocationAccountCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLTransactionListCompletedEventHandler GetGLTransactionListCompleted {
            add {
                GetGLTransactionListCompletedEventHandler handler = this.getGLTransactionListCompleted;
                GetGLTransactionListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionListCompletedEventHandler newHandler = (GetGLTransactionListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLTransactionListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLTransactionListCompletedEventHandler handler = this.getGLTransactionListCompleted;
                GetGLTransactionListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionListCompletedEventHandler newHandler = (GetGLTransactionListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLTransactionListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLAccountCategoryListCompletedEventHandler GetGLAccountCategoryListCompleted {
            add {
                GetGLAccountCategoryListCompletedEventHandler handler = this.getGLAccountCategoryListCompleted;
                GetGLAccountCategoryListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountCategoryListCompletedEventHandler newHandler = (GetGLAccountCategoryListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLAccountCategoryListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLAccountCategoryListCompletedEventHandler handler = this.getGLAccountCategoryListCompleted;
                GetGLAccountCategoryListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountCategoryListCompletedEventHandler newHandler = (GetGLAccountCategoryListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLAccountCategoryListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLPostingAccountListCompletedEventHandler GetGLPostingAccountListCompleted {
            add {
                GetGLPostingAccountListCompletedEventHandler handler = this.getGLPostingAccountListCompleted;
                GetGLPostingAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountListCompletedEventHandler newHandler = (GetGLPostingAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLPostingAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLPostingAccountListCompletedEventHandler handler = this.getGLPostingAccountListCompleted;
                GetGLPostingAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountListCompletedEventHandler newHandler = (GetGLPostingAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLPostingAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLUnitAccountListCompletedEventHandler GetGLUnitAccountListCompleted {
            add {
                GetGLUnitAccountListCompletedEventHandler handler = this.getGLUnitAccountListCompleted;
                GetGLUnitAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountListCompletedEventHandler newHandler = (GetGLUnitAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLUnitAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLUnitAccountListCompletedEventHandler handler = this.getGLUnitAccountListCompleted;
                GetGLUnitAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountListCompletedEventHandler newHandler = (GetGLUnitAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLUnitAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLAccountListCompletedEventHandler GetGLAccountListCompleted {
            add {
                GetGLAccountListCompletedEventHandler handler = this.getGLAccountListCompleted;
                GetGLAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountListCompletedEventHandler newHandler = (GetGLAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLAccountListCompletedEventHandler handler = this.getGLAccountListCompleted;
                GetGLAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountListCompletedEventHandler newHandler = (GetGLAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLFixedAllocationAccountListCompletedEventHandler GetGLFixedAllocationAccountListCompleted {
            add {
                GetGLFixedAllocationAccountListCompletedEventHandler handler = this.getGLFixedAllocationAccountListCompleted;
                GetGLFixedAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountListCompletedEventHandler newHandler = (GetGLFixedAllocationAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLFixedAllocationAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLFixedAllocationAccountListCompletedEventHandler handler = this.getGLFixedAllocationAccountListCompleted;
                GetGLFixedAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountListCompletedEventHandler newHandler = (GetGLFixedAllocationAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLFixedAllocationAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLVariableAllocationAccountListCompletedEventHandler GetGLVariableAllocationAccountListCompleted {
            add {
                GetGLVariableAllocationAccountListCompletedEventHandler handler = this.getGLVariableAllocationAccountListCompleted;
                GetGLVariableAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountListCompletedEventHandler newHandler = (GetGLVariableAllocationAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLVariableAllocationAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLVariableAllocationAccountListCompletedEventHandler handler = this.getGLVariableAllocationAccountListCompleted;
                GetGLVariableAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountListCompletedEventHandler newHandler = (GetGLVariableAllocationAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLVariableAllocationAccountListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLTransactionByKeyCompletedEventHandler GetGLTransactionByKeyCompleted {
            add {
                GetGLTransactionByKeyCompletedEventHandler handler = this.getGLTransactionByKeyCompleted;
                GetGLTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionByKeyCompletedEventHandler newHandler = (GetGLTransactionByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLTransactionByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLTransactionByKeyCompletedEventHandler handler = this.getGLTransactionByKeyCompleted;
                GetGLTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionByKeyCompletedEventHandler newHandler = (GetGLTransactionByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLTransactionByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLPostedTransactionByKeyCompletedEventHandler GetGLPostedTransactionByKeyCompleted {
            add {
                GetGLPostedTransactionByKeyCompletedEventHandler handler = this.getGLPostedTransactionByKeyCompleted;
                GetGLPostedTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostedTransactionByKeyCompletedEventHandler newHandler = (GetGLPostedTransactionByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLPostedTransactionByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLPostedTransactionByKeyCompletedEventHandler handler = this.getGLPostedTransactionByKeyCompleted;
                GetGLPostedTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostedTransactionByKeyCompletedEventHandler newHandler = (GetGLPostedTransactionByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLPostedTransactionByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLPostingAccountByKeyCompletedEventHandler GetGLPostingAccountByKeyCompleted {
            add {
                GetGLPostingAccountByKeyCompletedEventHandler handler = this.getGLPostingAccountByKeyCompleted;
                GetGLPostingAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountByKeyCompletedEventHandler newHandler = (GetGLPostingAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLPostingAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLPostingAccountByKeyCompletedEventHandler handler = this.getGLPostingAccountByKeyCompleted;
                GetGLPostingAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountByKeyCompletedEventHandler newHandler = (GetGLPostingAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLPostingAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLUnitAccountByKeyCompletedEventHandler GetGLUnitAccountByKeyCompleted {
            add {
                GetGLUnitAccountByKeyCompletedEventHandler handler = this.getGLUnitAccountByKeyCompleted;
                GetGLUnitAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountByKeyCompletedEventHandler newHandler = (GetGLUnitAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLUnitAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLUnitAccountByKeyCompletedEventHandler handler = this.getGLUnitAccountByKeyCompleted;
                GetGLUnitAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountByKeyCompletedEventHandler newHandler = (GetGLUnitAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLUnitAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLAccountByKeyCompletedEventHandler GetGLAccountByKeyCompleted {
            add {
                GetGLAccountByKeyCompletedEventHandler handler = this.getGLAccountByKeyCompleted;
                GetGLAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountByKeyCompletedEventHandler newHandler = (GetGLAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLAccountByKeyCompletedEventHandler handler = this.getGLAccountByKeyCompleted;
                GetGLAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountByKeyCompletedEventHandler newHandler = (GetGLAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLFixedAllocationAccountByKeyCompletedEventHandler GetGLFixedAllocationAccountByKeyCompleted {
            add {
                GetGLFixedAllocationAccountByKeyCompletedEventHandler handler = this.getGLFixedAllocationAccountByKeyCompleted;
                GetGLFixedAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLFixedAllocationAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLFixedAllocationAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLFixedAllocationAccountByKeyCompletedEventHandler handler = this.getGLFixedAllocationAccountByKeyCompleted;
                GetGLFixedAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLFixedAllocationAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLFixedAllocationAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLVariableAllocationAccountByKeyCompletedEventHandler GetGLVariableAllocationAccountByKeyCompleted {
            add {
                GetGLVariableAllocationAccountByKeyCompletedEventHandler handler = this.getGLVariableAllocationAccountByKeyCompleted;
                GetGLVariableAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLVariableAllocationAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLVariableAllocationAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLVariableAllocationAccountByKeyCompletedEventHandler handler = this.getGLVariableAllocationAccountByKeyCompleted;
                GetGLVariableAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLVariableAllocationAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getGLVariableAllocationAccountByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event DeleteSkillSetCompletedEventHandler DeleteSkillSetCompleted {
            add {
                DeleteSkillSetCompletedEventHandler handler = this.deleteSkillSetCompleted;
                DeleteSkillSetCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteSkillSetCompletedEventHandler newHandler = (DeleteSkillSetCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteSkillSetCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                DeleteSkillSetCompletedEventHandler handler = this.deleteSkillSetCompleted;
                DeleteSkillSetCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteSkillSetCompletedEventHandler newHandler = (DeleteSkillSetCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteSkillSetCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event DeleteApplicantWorkHistoryCompletedEventHandler DeleteApplicantWorkHistoryCompleted {
            add {
                DeleteApplicantWorkHistoryCompletedEventHandler handler = this.deleteApplicantWorkHistoryCompleted;
                DeleteApplicantWorkHistoryCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantWorkHistoryCompletedEventHandler newHandler = (DeleteApplicantWorkHistoryCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteApplicantWorkHistoryCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                DeleteApplicantWorkHistoryCompletedEventHandler handler = this.deleteApplicantWorkHistoryCompleted;
                DeleteApplicantWorkHistoryCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantWorkHistoryCompletedEventHandler newHandler = (DeleteApplicantWorkHistoryCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteApplicantWorkHistoryCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetApplicantSkillByKeyCompletedEventHandler GetApplicantSkillByKeyCompleted {
            add {
                GetApplicantSkillByKeyCompletedEventHandler handler = this.getApplicantSkillByKeyCompleted;
                GetApplicantSkillByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillByKeyCompletedEventHandler newHandler = (GetApplicantSkillByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getApplicantSkillByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetApplicantSkillByKeyCompletedEventHandler handler = this.getApplicantSkillByKeyCompleted;
                GetApplicantSkillByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillByKeyCompletedEventHandler newHandler = (GetApplicantSkillByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getApplicantSkillByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetApplicantSkillListCompletedEventHandler GetApplicantSkillListCompleted {
            add {
                GetApplicantSkillListCompletedEventHandler handler = this.getApplicantSkillListCompleted;
                GetApplicantSkillListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillListCompletedEventHandler newHandler = (GetApplicantSkillListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getApplicantSkillListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetApplicantSkillListCompletedEventHandler handler = this.getApplicantSkillListCompleted;
                GetApplicantSkillListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillListCompletedEventHandler newHandler = (GetApplicantSkillListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getApplicantSkillListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event CreateApplicantSkillCompletedEventHandler CreateApplicantSkillCompleted {
            add {
                CreateApplicantSkillCompletedEventHandler handler = this.createApplicantSkillCompleted;
                CreateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateApplicantSkillCompletedEventHandler newHandler = (CreateApplicantSkillCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createApplicantSkillCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateApplicantSkillCompletedEventHandler handler = this.createApplicantSkillCompleted;
                CreateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateApplicantSkillCompletedEventHandler newHandler = (CreateApplicantSkillCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createApplicantSkillCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event UpdateApplicantSkillCompletedEventHandler UpdateApplicantSkillCompleted {
            add {
                UpdateApplicantSkillCompletedEventHandler handler = this.updateApplicantSkillCompleted;
                UpdateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    UpdateApplicantSkillCompletedEventHandler newHandler = (UpdateApplicantSkillCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateApplicantSkillCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                UpdateApplicantSkillCompletedEventHandler handler = this.updateApplicantSkillCompleted;
                UpdateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    UpdateApplicantSkillCompletedEventHandler newHandler = (UpdateApplicantSkillCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateApplicantSkillCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event DeleteApplicantSkillCompletedEventHandler DeleteApplicantSkillCompleted {
            add {
                DeleteApplicantSkillCompletedEventHandler handler = this.deleteApplicantSkillCompleted;
                DeleteApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantSkillCompletedEventHandler newHandler = (DeleteApplicantSkillCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteApplicantSkillCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                DeleteApplicantSkillCompletedEventHandler handler = this.deleteApplicantSkillCompleted;
                DeleteApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantSkillCompletedEventHandler newHandler = (DeleteApplicantSkillCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteApplicantSkillCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetEmployeeByKeyCompletedEventHandler GetEmployeeByKeyCompleted {
            add {
                GetEmployeeByKeyCompletedEventHandler handler = this.getEmployeeByKeyCompleted;
                GetEmployeeByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeByKeyCompletedEventHandler newHandler = (GetEmployeeByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getEmployeeByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetEmployeeByKeyCompletedEventHandler handler = this.getEmployeeByKeyCompleted;
                GetEmployeeByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeByKeyCompletedEventHandler newHandler = (GetEmployeeByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getEmployeeByKeyCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetEmployeeListCompletedEventHandler GetEmployeeListCompleted {
            add {
                GetEmployeeListCompletedEventHandler handler = this.getEmployeeListCompleted;
                GetEmployeeListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeListCompletedEventHandler newHandler = (GetEmployeeListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getEmployeeListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetEmployeeListCompletedEventHandler handler = this.getEmployeeListCompleted;
                GetEmployeeListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeListCompletedEventHandler newHandler = (GetEmployeeListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getEmployeeListCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event CreateEmployeeCompletedEventHandler CreateEmployeeCompleted {
            add {
                CreateEmployeeCompletedEventHandler handler = this.createEmployeeCompleted;
                CreateEmployeeCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateEmployeeCompletedEventHandler newHandler = (CreateEmployeeCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createEmployeeCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateEmployeeCompletedEventHandler handler = this.createEmployeeCompleted;
                CreateEmployeeCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateEmployeeCompletedEventHandler newHandler = (CreateEmployeeCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createEmployeeCompleted, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
    }
}
