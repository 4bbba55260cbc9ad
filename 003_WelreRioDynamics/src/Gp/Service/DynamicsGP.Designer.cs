namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private CreateGLUnitAccountCompletedEventHandler dg;
        private CreateGLVariableAllocationAccountCompletedEventHandler dh;
        private GetGLTransactionListCompletedEventHandler di;
        private GetGLAccountCategoryListCompletedEventHandler dj;
        private GetGLPostingAccountListCompletedEventHandler dk;
        private GetGLUnitAccountListCompletedEventHandler dl;
        private GetGLAccountListCompletedEventHandler dm;
        private GetGLFixedAllocationAccountListCompletedEventHandler dn;
        private GetGLVariableAllocationAccountListCompletedEventHandler dp;
        private GetGLTransactionByKeyCompletedEventHandler dq;
        private GetGLPostedTransactionByKeyCompletedEventHandler dr;
        private GetGLPostingAccountByKeyCompletedEventHandler ds;
        private GetGLUnitAccountByKeyCompletedEventHandler dt;
        private GetGLAccountByKeyCompletedEventHandler du;
        private GetGLFixedAllocationAccountByKeyCompletedEventHandler dv;
        private GetGLVariableAllocationAccountByKeyCompletedEventHandler dw;
        private DeleteSkillSetCompletedEventHandler dx;
        private DeleteApplicantWorkHistoryCompletedEventHandler dy;
        private GetApplicantSkillByKeyCompletedEventHandler dz;
        private GetApplicantSkillListCompletedEventHandler ea;
        private CreateApplicantSkillCompletedEventHandler eb;
        private UpdateApplicantSkillCompletedEventHandler ec;
        private DeleteApplicantSkillCompletedEventHandler ed;
        private GetEmployeeByKeyCompletedEventHandler ee;
        private GetEmployeeListCompletedEventHandler ef;
        private CreateEmployeeCompletedEventHandler eg;

        public event CreateGLUnitAccountCompletedEventHandler CreateGLUnitAccountCompleted {
            add {
                CreateGLUnitAccountCompletedEventHandler handler = this.dg;
                CreateGLUnitAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLUnitAccountCompletedEventHandler newHandler = (CreateGLUnitAccountCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dg, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateGLUnitAccountCompletedEventHandler handler = this.dg;
                CreateGLUnitAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLUnitAccountCompletedEventHandler newHandler = (CreateGLUnitAccountCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dg, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event CreateGLVariableAllocationAccountCompletedEventHandler CreateGLVariableAllocationAccountCompleted {
            add {
                CreateGLVariableAllocationAccountCompletedEventHandler handler = this.dh;
                CreateGLVariableAllocationAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLVariableAllocationAccountCompletedEventHandler newHandler = (CreateGLVariableAllocationAccountCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dh, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateGLVariableAllocationAccountCompletedEventHandler handler = this.dh;
                CreateGLVariableAllocationAccountCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateGLVariableAllocationAccountCompletedEventHandler newHandler = (CreateGLVariableAllocationAccountCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dh, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLTransactionListCompletedEventHandler GetGLTransactionListCompleted {
            add {
                GetGLTransactionListCompletedEventHandler handler = this.di;
                GetGLTransactionListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionListCompletedEventHandler newHandler = (GetGLTransactionListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.di, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLTransactionListCompletedEventHandler handler = this.di;
                GetGLTransactionListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionListCompletedEventHandler newHandler = (GetGLTransactionListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.di, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLAccountCategoryListCompletedEventHandler GetGLAccountCategoryListCompleted {
            add {
                GetGLAccountCategoryListCompletedEventHandler handler = this.dj;
                GetGLAccountCategoryListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountCategoryListCompletedEventHandler newHandler = (GetGLAccountCategoryListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dj, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLAccountCategoryListCompletedEventHandler handler = this.dj;
                GetGLAccountCategoryListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountCategoryListCompletedEventHandler newHandler = (GetGLAccountCategoryListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dj, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLPostingAccountListCompletedEventHandler GetGLPostingAccountListCompleted {
            add {
                GetGLPostingAccountListCompletedEventHandler handler = this.dk;
                GetGLPostingAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountListCompletedEventHandler newHandler = (GetGLPostingAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dk, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLPostingAccountListCompletedEventHandler handler = this.dk;
                GetGLPostingAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountListCompletedEventHandler newHandler = (GetGLPostingAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dk, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLUnitAccountListCompletedEventHandler GetGLUnitAccountListCompleted {
            add {
                GetGLUnitAccountListCompletedEventHandler handler = this.dl;
                GetGLUnitAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountListCompletedEventHandler newHandler = (GetGLUnitAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dl, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLUnitAccountListCompletedEventHandler handler = this.dl;
                GetGLUnitAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountListCompletedEventHandler newHandler = (GetGLUnitAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dl, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLAccountListCompletedEventHandler GetGLAccountListCompleted {
            add {
                GetGLAccountListCompletedEventHandler handler = this.dm;
                GetGLAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountListCompletedEventHandler newHandler = (GetGLAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dm, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLAccountListCompletedEventHandler handler = this.dm;
                GetGLAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountListCompletedEventHandler newHandler = (GetGLAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dm, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLFixedAllocationAccountListCompletedEventHandler GetGLFixedAllocationAccountListCompleted {
            add {
                GetGLFixedAllocationAccountListCompletedEventHandler handler = this.dn;
                GetGLFixedAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountListCompletedEventHandler newHandler = (GetGLFixedAllocationAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dn, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLFixedAllocationAccountListCompletedEventHandler handler = this.dn;
                GetGLFixedAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountListCompletedEventHandler newHandler = (GetGLFixedAllocationAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dn, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLVariableAllocationAccountListCompletedEventHandler GetGLVariableAllocationAccountListCompleted {
            add {
                GetGLVariableAllocationAccountListCompletedEventHandler handler = this.dp;
                GetGLVariableAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountListCompletedEventHandler newHandler = (GetGLVariableAllocationAccountListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dp, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLVariableAllocationAccountListCompletedEventHandler handler = this.dp;
                GetGLVariableAllocationAccountListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountListCompletedEventHandler newHandler = (GetGLVariableAllocationAccountListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dp, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLTransactionByKeyCompletedEventHandler GetGLTransactionByKeyCompleted {
            add {
                GetGLTransactionByKeyCompletedEventHandler handler = this.dq;
                GetGLTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionByKeyCompletedEventHandler newHandler = (GetGLTransactionByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dq, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLTransactionByKeyCompletedEventHandler handler = this.dq;
                GetGLTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLTransactionByKeyCompletedEventHandler newHandler = (GetGLTransactionByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dq, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLPostedTransactionByKeyCompletedEventHandler GetGLPostedTransactionByKeyCompleted {
            add {
                GetGLPostedTransactionByKeyCompletedEventHandler handler = this.dr;
                GetGLPostedTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostedTransactionByKeyCompletedEventHandler newHandler = (GetGLPostedTransactionByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dr, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLPostedTransactionByKeyCompletedEventHandler handler = this.dr;
                GetGLPostedTransactionByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostedTransactionByKeyCompletedEventHandler newHandler = (GetGLPostedTransactionByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dr, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLPostingAccountByKeyCompletedEventHandler GetGLPostingAccountByKeyCompleted {
            add {
                GetGLPostingAccountByKeyCompletedEventHandler handler = this.ds;
                GetGLPostingAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountByKeyCompletedEventHandler newHandler = (GetGLPostingAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ds, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLPostingAccountByKeyCompletedEventHandler handler = this.ds;
                GetGLPostingAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLPostingAccountByKeyCompletedEventHandler newHandler = (GetGLPostingAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ds, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLUnitAccountByKeyCompletedEventHandler GetGLUnitAccountByKeyCompleted {
            add {
                GetGLUnitAccountByKeyCompletedEventHandler handler = this.dt;
                GetGLUnitAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountByKeyCompletedEventHandler newHandler = (GetGLUnitAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dt, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLUnitAccountByKeyCompletedEventHandler handler = this.dt;
                GetGLUnitAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLUnitAccountByKeyCompletedEventHandler newHandler = (GetGLUnitAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dt, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLAccountByKeyCompletedEventHandler GetGLAccountByKeyCompleted {
            add {
                GetGLAccountByKeyCompletedEventHandler handler = this.du;
                GetGLAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountByKeyCompletedEventHandler newHandler = (GetGLAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.du, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLAccountByKeyCompletedEventHandler handler = this.du;
                GetGLAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLAccountByKeyCompletedEventHandler newHandler = (GetGLAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.du, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLFixedAllocationAccountByKeyCompletedEventHandler GetGLFixedAllocationAccountByKeyCompleted {
            add {
                GetGLFixedAllocationAccountByKeyCompletedEventHandler handler = this.dv;
                GetGLFixedAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLFixedAllocationAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dv, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLFixedAllocationAccountByKeyCompletedEventHandler handler = this.dv;
                GetGLFixedAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLFixedAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLFixedAllocationAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dv, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetGLVariableAllocationAccountByKeyCompletedEventHandler GetGLVariableAllocationAccountByKeyCompleted {
            add {
                GetGLVariableAllocationAccountByKeyCompletedEventHandler handler = this.dw;
                GetGLVariableAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLVariableAllocationAccountByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dw, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetGLVariableAllocationAccountByKeyCompletedEventHandler handler = this.dw;
                GetGLVariableAllocationAccountByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetGLVariableAllocationAccountByKeyCompletedEventHandler newHandler = (GetGLVariableAllocationAccountByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dw, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event DeleteSkillSetCompletedEventHandler DeleteSkillSetCompleted {
            add {
                DeleteSkillSetCompletedEventHandler handler = this.dx;
                DeleteSkillSetCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteSkillSetCompletedEventHandler newHandler = (DeleteSkillSetCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dx, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                DeleteSkillSetCompletedEventHandler handler = this.dx;
                DeleteSkillSetCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteSkillSetCompletedEventHandler newHandler = (DeleteSkillSetCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dx, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event DeleteApplicantWorkHistoryCompletedEventHandler DeleteApplicantWorkHistoryCompleted {
            add {
                DeleteApplicantWorkHistoryCompletedEventHandler handler = this.dy;
                DeleteApplicantWorkHistoryCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantWorkHistoryCompletedEventHandler newHandler = (DeleteApplicantWorkHistoryCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dy, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                DeleteApplicantWorkHistoryCompletedEventHandler handler = this.dy;
                DeleteApplicantWorkHistoryCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantWorkHistoryCompletedEventHandler newHandler = (DeleteApplicantWorkHistoryCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dy, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetApplicantSkillByKeyCompletedEventHandler GetApplicantSkillByKeyCompleted {
            add {
                GetApplicantSkillByKeyCompletedEventHandler handler = this.dz;
                GetApplicantSkillByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillByKeyCompletedEventHandler newHandler = (GetApplicantSkillByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dz, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetApplicantSkillByKeyCompletedEventHandler handler = this.dz;
                GetApplicantSkillByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillByKeyCompletedEventHandler newHandler = (GetApplicantSkillByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.dz, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetApplicantSkillListCompletedEventHandler GetApplicantSkillListCompleted {
            add {
                GetApplicantSkillListCompletedEventHandler handler = this.ea;
                GetApplicantSkillListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillListCompletedEventHandler newHandler = (GetApplicantSkillListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ea, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetApplicantSkillListCompletedEventHandler handler = this.ea;
                GetApplicantSkillListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetApplicantSkillListCompletedEventHandler newHandler = (GetApplicantSkillListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ea, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event CreateApplicantSkillCompletedEventHandler CreateApplicantSkillCompleted {
            add {
                CreateApplicantSkillCompletedEventHandler handler = this.eb;
                CreateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateApplicantSkillCompletedEventHandler newHandler = (CreateApplicantSkillCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.eb, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateApplicantSkillCompletedEventHandler handler = this.eb;
                CreateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateApplicantSkillCompletedEventHandler newHandler = (CreateApplicantSkillCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.eb, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event UpdateApplicantSkillCompletedEventHandler UpdateApplicantSkillCompleted {
            add {
                UpdateApplicantSkillCompletedEventHandler handler = this.ec;
                UpdateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    UpdateApplicantSkillCompletedEventHandler newHandler = (UpdateApplicantSkillCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ec, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                UpdateApplicantSkillCompletedEventHandler handler = this.ec;
                UpdateApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    UpdateApplicantSkillCompletedEventHandler newHandler = (UpdateApplicantSkillCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ec, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event DeleteApplicantSkillCompletedEventHandler DeleteApplicantSkillCompleted {
            add {
                DeleteApplicantSkillCompletedEventHandler handler = this.ed;
                DeleteApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantSkillCompletedEventHandler newHandler = (DeleteApplicantSkillCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ed, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                DeleteApplicantSkillCompletedEventHandler handler = this.ed;
                DeleteApplicantSkillCompletedEventHandler prev;
                do {
                    prev = handler;
                    DeleteApplicantSkillCompletedEventHandler newHandler = (DeleteApplicantSkillCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ed, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetEmployeeByKeyCompletedEventHandler GetEmployeeByKeyCompleted {
            add {
                GetEmployeeByKeyCompletedEventHandler handler = this.ee;
                GetEmployeeByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeByKeyCompletedEventHandler newHandler = (GetEmployeeByKeyCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ee, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetEmployeeByKeyCompletedEventHandler handler = this.ee;
                GetEmployeeByKeyCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeByKeyCompletedEventHandler newHandler = (GetEmployeeByKeyCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ee, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event GetEmployeeListCompletedEventHandler GetEmployeeListCompleted {
            add {
                GetEmployeeListCompletedEventHandler handler = this.ef;
                GetEmployeeListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeListCompletedEventHandler newHandler = (GetEmployeeListCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ef, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                GetEmployeeListCompletedEventHandler handler = this.ef;
                GetEmployeeListCompletedEventHandler prev;
                do {
                    prev = handler;
                    GetEmployeeListCompletedEventHandler newHandler = (GetEmployeeListCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.ef, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
        
        public event CreateEmployeeCompletedEventHandler CreateEmployeeCompleted {
            add {
                CreateEmployeeCompletedEventHandler handler = this.eg;
                CreateEmployeeCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateEmployeeCompletedEventHandler newHandler = (CreateEmployeeCompletedEventHandler)System.Delegate.Combine(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.eg, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
            remove {
                CreateEmployeeCompletedEventHandler handler = this.eg;
                CreateEmployeeCompletedEventHandler prev;
                do {
                    prev = handler;
                    CreateEmployeeCompletedEventHandler newHandler = (CreateEmployeeCompletedEventHandler)System.Delegate.Remove(prev, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.eg, newHandler, prev);
                } 
                while ((object)handler != (object)prev);
            }
        }
    }
}
