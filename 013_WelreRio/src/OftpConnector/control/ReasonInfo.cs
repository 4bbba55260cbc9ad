namespace OftpConnector.control
{
    using OftpConnector.data;

    /// <summary>
    /// Holds the reason code and reason text for abortions, disconnections and unsuccessful file offers
    /// </summary>
    public class ReasonInfo
    {
        internal int Code;	///<summary>Reason code</summary>
        internal string Text;	///<summary>Reason text</summary>
        internal bool IsFile;

        /// <summary>
        /// IsFile records which enum Code came from, so the two properties below can tell the codes
        /// apart.
        /// </summary>
        private ReasonInfo(int rc, bool isF, string rt)
        {
            Code = rc;
            Text = rt;
            IsFile = isF;
        }
        
        /// <summary>
        /// Initializes a new instance of <c>ReasonInfo</c> class with reason code and text.
        /// </summary>
        /// <param name="code">Reason code</param>
        /// <param name="text">Reason text</param>
        /// <returns>The created object</returns>
        public ReasonInfo(SessionReasonCode code, string text = null) : this((int)code, false, text) { }


        /// <summary>
        /// Initializes a new instance of <c>ReasonInfo</c> class with reason code and text.
        /// </summary>
        /// <param name="code">Reason code</param>
        /// <param name="text">Reason text</param>
        /// <returns>The created object</returns>
        public ReasonInfo(FileReasonCode code, string text = null) : this((int)code, true, text) { }

        /// <summary>
        /// Gets the reason code as an enumerated <c>FileReasonCode</c> type
        /// </summary>
        public FileReasonCode FileCode { get { return IsFile?(FileReasonCode)Code:FileReasonCode.None; } }

        /// <summary>
        /// Gets the reason code as an enumerated <c>SessionReasonCode</c> type
        /// </summary>
        public SessionReasonCode SessionCode { get { return IsFile?SessionReasonCode.None:(SessionReasonCode)Code; } }

        /// <summary>
        /// Gets if the reason code is a file reason
        /// </summary>
        public bool IsFileReason { get { return IsFile; } }
    }
}
