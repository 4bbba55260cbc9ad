/*
 * Turns the text of a SQL INSERT or UPDATE statement into an operation code, "I" or "U", and a
 * case-insensitive map from column name to value text. Both entry points find keywords with
 * whole-word, case-insensitive searches and cut out the relevant clause. Scanners that track
 * parenthesis depth and single and double quotes then split that clause, so commas, equals signs
 * and AND inside literals or nested calls are not split points. Surrounding double quotes are
 * stripped from column names, and surrounding single quotes from values, with doubled quotes
 * collapsed; other values such as NULL or function calls stay as text. A statement missing a
 * required part throws FormatException, and the parser keeps no state between calls.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Result of a parse: Operation is "I" or "U", and Assignments maps column names, compared
    /// ignoring case, to value text.
    /// </summary>
    internal sealed class LogMinerDMLObj
    {
        public string Operation;
        public Dictionary<string, string> Assignments;
    }

    internal static class LogMinerDMLParser
    {
        // Parse INSERT into <table>(cols,..) values (vals,..)
        public static LogMinerDMLObj ParseInsert(string sql)
        {
            // Example: insert into "T"("A","B") values ('x',f('1','2')). The first '(' after
            // "into" opens the column list, and FindMatchingParen returns its closing index.
            int iInto = IndexOfWord(sql, "into", 0);
            if (iInto < 0)
                throw new FormatException("INSERT: 'into' not found");
            int p = iInto + 4;
            SkipWs(sql, ref p);

            int i1 = sql.IndexOf('(', p);
            if (i1 < 0)
                throw new FormatException("INSERT: column list '(' not found");
            int i1End = FindMatchingParen(sql, i1);
            if (i1End < 0)
                throw new FormatException("INSERT: column list ')' not balanced");
            string colsPart = sql.Substring(i1 + 1, i1End - i1 - 1);

            // The search starts after the column list closes, so only a "values" keyword that
            // follows the columns is found.
            int iVals = IndexOfWord(sql, "values", i1End);
            if (iVals < 0)
                throw new FormatException("INSERT: 'VALUES' not found");
            int i2 = sql.IndexOf('(', iVals);
            if (i2 < 0)
                throw new FormatException("INSERT: values list '(' not found");
            int i2End = FindMatchingParen(sql, i2);
            if (i2End < 0)
                throw new FormatException("INSERT: values list ')' not balanced");
            string valsPart = sql.Substring(i2 + 1, i2End - i2 - 1);

            // For the example, the value list splits into 'x' and f('1','2'), because the comma
            // inside f(...) is at depth 1 and is not a split point.
            List<string> cols = SplitTopLevelComma(colsPart);
            List<string> vals = SplitTopLevelComma(valsPart);
            // Columns and values are paired by position, so differing counts cannot be matched up.
            if (cols.Count != vals.Count)
                throw new FormatException(String.Format("INSERT: cols({0}) != vals({1})", cols.Count, vals.Count));

            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < cols.Count; i++)
            {
                string key = StripQuotes(cols[i]);
                string val = UnquoteSqlString(vals[i]);
                // A column named twice keeps its last value, since the indexer overwrites. The
                // example yields A→x and B→f('1','2').
                dict[key] = val;
            }
            return new LogMinerDMLObj { Operation = "I", Assignments = dict };
        }

        // Parse UPDATE <table> set <col>=<val>, ... where ...
        public static LogMinerDMLObj ParseUpdate(string sql)
        {
            // The assignment text starts right after the three letters of "set".
            int iSet = IndexOfWord(sql, "set", 0);
            if (iSet < 0)
                throw new FormatException("UPDATE: 'set' not found");
            int iWhere = IndexOfWordOutsideQuotes(sql, "where", iSet + 3);
            string assignPart;
            string wherePart = null;
            if (iWhere >= 0)
            {
                // Cuts the text between the end of "set" and the start of "where"; without a where
                // clause, everything after "set" is assignments.
                assignPart = sql.Substring(iSet + 3, iWhere - (iSet + 3));
                // Skips the five letters of "where" and trims the condition text.
                wherePart = sql.Substring(iWhere + 5).Trim();
            }
            else
            {
                assignPart = sql.Substring(iSet + 3);
            }

            // A "where" inside a quoted value or identifier is not taken as the split point.
            Dictionary<string, string> dict = ParseAssignList(assignPart);

            // Merge the where clause into the assignments.
            if (!String.IsNullOrEmpty(wherePart))
            {
                // Example: update "T" set "A"='n' where "A"='o' and ROWID='R1'. This gives A→n
                // from the set list; A→o from the where clause is dropped, and ROWID→R1 is added.
                Dictionary<string, string> whereDict = ParseAndDictionary(wherePart);
                foreach (KeyValuePair<string, string> kv in whereDict)
                {
                    string k = kv.Key;
                    // ROWID from the where clause always wins.
                    if (k.Equals("ROWID", StringComparison.OrdinalIgnoreCase))
                        dict[k] = kv.Value;
                    // Other columns are merged only if not already present.
                    else if (!dict.ContainsKey(k))
                        dict[k] = kv.Value;
                }
            }

            return new LogMinerDMLObj { Operation = "U", Assignments = dict };
        }

        // Split "col1=val1, col2=val2, ..." into dictionary, respecting quoted strings and parentheses.
        static Dictionary<string, string> ParseAssignList(string s)
        {
            // Empty pieces, as from ",,", are skipped. A piece without a top-level '=' throws,
            // unlike ParseAndDictionary, which skips such predicates.
            List<string> pairs = SplitTopLevelComma(s);
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in pairs)
            {
                string trimmed = pair.Trim();
                if (trimmed.Length == 0)
                    continue;
                // Taking the first '=' outside quotes and parentheses keeps an '=' inside a quoted
                // value, as in "C"='a=b', with the value.
                int eq = FindTopLevelEquals(trimmed);
                if (eq < 0)
                    throw new FormatException("Assign list: '=' not found in: " + trimmed);
                string col = StripQuotes(trimmed.Substring(0, eq));
                string val = trimmed.Substring(eq + 1).Trim();
                // Repeated columns keep the last value; column names are compared ignoring case.
                dict[col] = UnquoteSqlString(val);
            }
            return dict;
        }

        // Parse WHERE clause AND-separated predicates into a dict keyed by column.
        static Dictionary<string, string> ParseAndDictionary(string s)
        {
            // Predicates without a top-level '=', such as X IS NULL, are silently left out of the
            // map.
            List<string> parts = SplitTopLevelAnd(s);
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in parts)
            {
                string trimmed = part.Trim();
                if (trimmed.Length == 0)
                    continue;
                int eq = FindTopLevelEquals(trimmed);
                if (eq < 0)
                    continue;
                string col = StripQuotes(trimmed.Substring(0, eq));
                string val = trimmed.Substring(eq + 1).Trim();
                dict[col] = UnquoteSqlString(val);
            }
            return dict;
        }

        // Split by top-level commas (not inside parens or quotes).
        static List<string> SplitTopLevelComma(string s)
        {
            // Returns an empty list for null. Pieces are trimmed, and an empty piece between two
            // commas is kept, but an empty final piece is not: "a,,b" gives a, empty and b, while
            // "a," gives only a.
            List<string> result = new List<string>();
            if (s == null)
                return result;
            StringBuilder cur = new StringBuilder();
            int depth = 0;
            bool inQuote1 = false;
            bool inQuote2 = false;

            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (inQuote1)
                {
                    cur.Append(ch);
                    if (ch == '\'')
                    {
                        // Inside a single-quoted literal, '' is an escaped quote. Both characters
                        // are copied and the second is skipped, so 'it''s' stays one literal.
                        if (i + 1 < s.Length && s[i + 1] == '\'')
                        {
                            cur.Append('\'');
                            i++;
                        }
                        else
                        {
                            inQuote1 = false;
                        }
                    }
                    continue;
                }
                // A double-quoted name ends at the next '"'; a doubled "" is handled as closing
                // and reopening the quote.
                if (inQuote2)
                {
                    cur.Append(ch);
                    if (ch == '"')
                    {
                        inQuote2 = false;
                    }
                    continue;
                }
                if (ch == '\'')
                {
                    inQuote1 = true;
                    cur.Append(ch);
                    continue;
                }
                if (ch == '"')
                {
                    inQuote2 = true;
                    cur.Append(ch);
                    continue;
                }
                if (ch == '(')
                {
                    depth++;
                    cur.Append(ch);
                    continue;
                }
                if (ch == ')')
                {
                    // Depth stays at zero or above, so a stray ')' does not stop later commas at
                    // the top level from splitting.
                    if (depth > 0)
                        depth--;
                    cur.Append(ch);
                    continue;
                }
                if (ch == ',' && depth == 0)
                {
                    result.Add(cur.ToString().Trim());
                    cur.Clear();
                    continue;
                }
                cur.Append(ch);
            }

            string last = cur.ToString().Trim();
            if (last.Length > 0)
                result.Add(last);
            return result;
        }

        // Split by "AND" at depth 0.
        static List<string> SplitTopLevelAnd(string s)
        {
            // Uses the same quote and depth tracking as SplitTopLevelComma. "A=1 AND B='x and y'"
            // gives A=1 and B='x and y', and "BRAND=1" is not split.
            List<string> result = new List<string>();
            if (s == null)
                return result;
            StringBuilder cur = new StringBuilder();
            int depth = 0;
            bool inQuote1 = false;
            bool inQuote2 = false;

            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (inQuote1)
                {
                    cur.Append(ch);
                    if (ch == '\'')
                    {
                        if (i + 1 < s.Length && s[i + 1] == '\'')
                        {
                            cur.Append('\'');
                            i++;
                        }
                        else
                        {
                            inQuote1 = false;
                        }
                    }
                    continue;
                }
                if (inQuote2)
                {
                    cur.Append(ch);
                    if (ch == '"')
                    {
                        inQuote2 = false;
                    }
                    continue;
                }
                if (ch == '\'')
                {
                    inQuote1 = true;
                    cur.Append(ch);
                    continue;
                }
                if (ch == '"')
                {
                    inQuote2 = true;
                    cur.Append(ch);
                    continue;
                }
                if (ch == '(')
                {
                    depth++;
                    cur.Append(ch);
                    continue;
                }
                if (ch == ')')
                {
                    if (depth > 0)
                        depth--;
                    cur.Append(ch);
                    continue;
                }

                if (depth == 0)
                {
                    // Looking for " and "
                    if ((ch == 'A' || ch == 'a') && i + 2 < s.Length)
                    {
                        if (s[i] == 'A' || s[i] == 'a')
                        {
                            if (s[i + 1] == 'N' || s[i + 1] == 'n')
                            {
                                if (s[i + 2] == 'D' || s[i + 2] == 'd')
                                {
                                    // A letter, digit or underscore on either side means the three
                                    // letters belong to a longer word such as BRAND or ANDY, so no
                                    // split happens there.
                                    bool before = i == 0 || (!Char.IsLetterOrDigit(s[i - 1]) && s[i - 1] != '_');
                                    bool after = i + 3 >= s.Length || (!Char.IsLetterOrDigit(s[i + 3]) && s[i + 3] != '_');
                                    if (before && after)
                                    {
                                        result.Add(cur.ToString().Trim());
                                        cur.Clear();
                                        // Adding two, plus the loop's increment, moves past "and".
                                        // The text gathered before it was already stored, trimmed.
                                        i += 2;
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                cur.Append(ch);
            }

            string last = cur.ToString().Trim();
            if (last.Length > 0)
                result.Add(last);
            return result;
        }

        // Find the first '=' outside quotes and parentheses.
        static int FindTopLevelEquals(string s)
        {
            int depth = 0;
            bool inQuote1 = false;
            bool inQuote2 = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (inQuote1)
                {
                    if (ch == '\'')
                    {
                        if (i + 1 < s.Length && s[i + 1] == '\'')
                        {
                            i++;
                        }
                        else
                        {
                            inQuote1 = false;
                        }
                    }
                    continue;
                }
                if (inQuote2)
                {
                    if (ch == '"')
                        inQuote2 = false;
                    continue;
                }
                if (ch == '\'')
                {
                    inQuote1 = true;
                    continue;
                }
                if (ch == '"')
                {
                    inQuote2 = true;
                    continue;
                }
                if (ch == '(')
                {
                    depth++;
                    continue;
                }
                if (ch == ')')
                {
                    if (depth > 0)
                        depth--;
                    continue;
                }
                if (ch == '=' && depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The scan starts at open, which callers pass as an index holding '('. Depth becomes 1
        /// there and the index where it falls back to 0 is returned; -1 means the text ended first.
        /// Parentheses inside quotes are ignored: for (a,')',b) the result is 8.
        /// </summary>
        static int FindMatchingParen(string s, int open)
        {
            int depth = 0;
            bool inQuote1 = false;
            bool inQuote2 = false;
            for (int i = open; i < s.Length; i++)
            {
                char ch = s[i];
                if (inQuote1)
                {
                    if (ch == '\'')
                    {
                        if (i + 1 < s.Length && s[i + 1] == '\'')
                        {
                            i++;
                        }
                        else
                        {
                            inQuote1 = false;
                        }
                    }
                    continue;
                }
                if (inQuote2)
                {
                    if (ch == '"')
                        inQuote2 = false;
                    continue;
                }
                if (ch == '\'')
                {
                    inQuote1 = true;
                    continue;
                }
                if (ch == '"')
                {
                    inQuote2 = true;
                    continue;
                }
                if (ch == '(')
                {
                    depth++;
                    continue;
                }
                if (ch == ')')
                {
                    depth--;
                    if (depth == 0)
                        return i;
                    continue;
                }
            }
            return -1;
        }

        // Case-insensitive whole-word search starting at the given position.
        static int IndexOfWord(string s, string word, int start)
        {
            // The upper bound keeps IsWordAt's comparison inside s; if word is longer than s, the
            // loop does not run and -1 is returned. Quoted text is not skipped here.
            for (int i = start; i <= s.Length - word.Length; i++)
            {
                if (IsWordAt(s, i, word))
                    return i;
            }
            return -1;
        }

        // Whether word starts at position i, matched case-insensitively, with a word boundary on
        // both sides. The caller makes sure that word fits in s from i.
        private static bool IsWordAt(string s, int i, string word)
        {
            if (String.Compare(s, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            // Require a word boundary on both sides.
            bool boundaryBefore = i == 0 || (!Char.IsLetterOrDigit(s[i - 1]) && s[i - 1] != '_');
            // A word that ends exactly at the end of s counts as bounded, so "into" matches in
            // "insert into" but not in "intox".
            bool boundaryAfter = i + word.Length >= s.Length || (!Char.IsLetterOrDigit(s[i + word.Length]) && s[i + word.Length] != '_');
            return boundaryBefore && boundaryAfter;
        }

        // Case-insensitive whole-word search that skips text inside single or double quotes.
        private static int IndexOfWordOutsideQuotes(string s, string word, int start)
        {
            // An escaped '' closes the quote and reopens it on the next character, so the scan
            // stays inside the literal across escaped quotes.
            bool inQuote1 = false;
            bool inQuote2 = false;
            for (int i = start; i < s.Length; i++)
            {
                char ch = s[i];
                if (inQuote1)
                {
                    if (ch == '\'')
                        inQuote1 = false;
                    continue;
                }
                if (inQuote2)
                {
                    if (ch == '"')
                        inQuote2 = false;
                    continue;
                }
                if (ch == '\'')
                {
                    inQuote1 = true;
                    continue;
                }
                if (ch == '"')
                {
                    inQuote2 = true;
                    continue;
                }
                // The position must leave room for the whole word before IsWordAt compares it.
                if (i <= s.Length - word.Length && IsWordAt(s, i, word))
                    return i;
            }
            return -1;
        }

        static void SkipWs(string s, ref int p)
        {
            // Leaves p at the first non-whitespace character, or at s.Length if only whitespace
            // remains.
            while (p < s.Length && Char.IsWhiteSpace(s[p]))
                p++;
        }

        /// <summary>
        /// Trims the name and removes one pair of surrounding double quotes, turning "" into ".
        /// "A""B" becomes A"B; a name without quotes is returned trimmed with its case unchanged.
        /// </summary>
        static string StripQuotes(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
                return s.Substring(1, s.Length - 2).Replace("\"\"", "\"");
            return s;
        }

        /// <summary>
        /// 'it''s' becomes it's and '' becomes an empty string. Values without quotes, such as NULL
        /// or f(1), are returned trimmed.
        /// </summary>
        static string UnquoteSqlString(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'')
                return s.Substring(1, s.Length - 2).Replace("''", "'");
            return s;
        }
    }
}
