#pragma warning disable CS1591

namespace WelreRio.SqlServer.SSIS
{
    // The state text the CDC task writes and the CDC source reads: "<state>/CS/<lsn>/CE/<lsn>/IR/<lsn>/<lsn>/TS/<timestamp>/",
    // each part present only when it has a value (the IR end may be empty); an LSN is binary(10) as "0x" + 20 hex digits.
    internal static partial class CDCStateUtil
    {
        public const string LsnPattern = "0x[0-9a-fA-F]{20}";
        public const string ZeroLsn = "0x00000000000000000000";

        const string Lsn = LsnPattern;
        const string Ts = "TS/[0-9]{4}-[0-9]{2}-[0-9]{2}T[0-9]{2}:[0-9]{2}:[0-9]{2}(\\.[0-9]+)?/";

        public const string CsLsnRegex = "CS/" + Lsn;
        public const string CeLsnRegex = "CE/" + Lsn;

        // The initial range: "IR/<start>/<end>/", the end empty until the initial load has ended.
        public const string StateValue = "IR/(" + Lsn + ")?/(" + Lsn + ")?/";

        // mark initial load start: the IR start only
        public const string IlStartStateRegex = "^" + IlStart + "/IR/" + Lsn + "//" + Ts + "$";

        // initial load end: the whole IR, or its start only when no end LSN was read
        public const string IlEndStateRegex1 = "^" + IlEnd + "/IR/" + Lsn + "/" + Lsn + "/" + Ts + "$";
        public const string IlEndStateRegex2 = "^" + IlEnd + "/IR/" + Lsn + "//" + Ts + "$";

        // the first processing ranges after the initial load: CS, CE when it has one, and the IR (its end may be empty)
        public const string IlUpdateStateRegex1 = "^" + IlUpdate + "/CS/" + Lsn + "/CE/" + Lsn + "/IR/" + Lsn + "/" + Lsn + "/" + Ts + "$";
        public const string IlUpdateStateRegex2 = "^" + IlUpdate + "/CS/" + Lsn + "/IR/" + Lsn + "/" + Lsn + "/" + Ts + "$";
        public const string IlUpdateStateRegex3 = "^" + IlUpdate + "/CS/" + Lsn + "/CE/" + Lsn + "/IR/" + Lsn + "//" + Ts + "$";
        public const string IlUpdateStateRegex4 = "^" + IlUpdate + "/CS/" + Lsn + "/IR/" + Lsn + "//" + Ts + "$";

        // trickle feed: ended at CS; started or redone over CS..CE
        public const string TfEndStateRegex = "^" + TfEnd + "/CS/" + Lsn + "/" + Ts + "$";
        public const string TfStartStateRegex = "^" + TfStart + "/CS/" + Lsn + "/CE/" + Lsn + "/" + Ts + "$";
        public const string TfRedoStateRegex = "^" + TfRedo + "/CS/" + Lsn + "/CE/" + Lsn + "/" + Ts + "$";
    }
}
