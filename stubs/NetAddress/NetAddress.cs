// Stand-in for the NetAddress address-parsing library (not served): splits one address text into its parts with the word lists of its reference file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace NetAddress
{
    internal class NetAddress
    {
        public string Static_Key_Name { get; set; }
        public string Static_Key { get; set; }
        public bool Address_CSZ_Combined { get; set; }
        public string Output_Case { get; set; }
        public string Reference_File_Path { get; set; }
        public string Address_CSZ_Delimiter { get; set; }
        public string Address_In { get; set; }

        public string Return_Code { get; private set; }
        public string Address_Quality { get; private set; }
        public string Address_Type { get; private set; }
        public string Address_Leading_Data { get; private set; }
        public string Address_Out_Street { get; private set; }
        public string Address_Out_Suite { get; private set; }
        public string Box_Type_Number { get; private set; }
        public string Street_Number { get; private set; }
        public string Street_Pre_Dir { get; private set; }
        public string Street_Name { get; private set; }
        public string Street_Suffix { get; private set; }
        public string Street_Post_Dir { get; private set; }
        public string City { get; private set; }
        public string State { get; private set; }
        public string Zip { get; private set; }
        public string Zip4 { get; private set; }

        // word lists of the reference file: kind -> (word -> standard form)
        Dictionary<string, Dictionary<string, string>> reference;
        string referenceLoaded;

        public void Parse()
        {
            Return_Code = Address_Quality = Address_Type = Address_Leading_Data = Address_Out_Street = Address_Out_Suite = Box_Type_Number =
                Street_Number = Street_Pre_Dir = Street_Name = Street_Suffix = Street_Post_Dir = City = State = Zip = Zip4 = string.Empty;
            if (!LoadReference()) { Return_Code = "51"; return; }

            // the street lines and the city/state/ZIP line: split at the delimiter when one is set, else found from the end
            string text = Address_In ?? string.Empty, streetText = text, csz = null;
            int cut = string.IsNullOrEmpty(Address_CSZ_Delimiter) ? -1 : text.LastIndexOf(Address_CSZ_Delimiter, StringComparison.Ordinal);
            if (cut >= 0) { streetText = text.Substring(0, cut); csz = text.Substring(cut + Address_CSZ_Delimiter.Length); }
            List<string> words = Words(streetText);
            List<string> last = csz == null ? words : Words(csz);
            int end = last.Count;
            Match zip = end > 0 ? Regex.Match(last[end - 1], @"^(\d{5})(?:-?(\d{4}))?$") : Match.Empty;
            if (zip.Success) { Zip = zip.Groups[1].Value; Zip4 = zip.Groups[2].Value; end--; }
            if (end > 1 && Is("STATE", last[end - 1])) State = last[--end];
            int cityStart = csz != null ? 0 : CityStart(text, words, end);
            City = string.Join(" ", last.Skip(cityStart).Take(end - cityStart));
            if (csz == null) words = words.Take(cityStart).ToList();
            ParseStreet(words);

            bool street = Box_Type_Number.Length > 0 || (Street_Number.Length > 0 && Street_Name.Length > 0) || Address_Type == "General Delivery";
            Address_Quality = !street ? "Low" : City.Length > 0 && State.Length > 0 && Zip.Length > 0 ? "High" : "Medium";
            ApplyCase();
        }

        // With no delimiter the city begins after the last comma before the state, else after the street's last known word.
        int CityStart(string text, List<string> words, int end)
        {
            int comma = text.LastIndexOf(',');
            if (comma >= 0)
            {
                int before = Words(text.Substring(0, comma)).Count;
                if (before < end) return before;
            }
            for (int i = end - 1; i > 0; i--)
                if (Is("SUFFIX", words[i]) || Is("DIR", words[i]) || char.IsDigit(words[i][0])) return i + 1;
            return end;
        }

        void ParseStreet(List<string> w)
        {
            // leading data (ATTN ..., C/O ...) stands before the first number or box/route word
            int a = w.FindIndex(x => char.IsDigit(x[0]) || x == "PO" || x == "P" || x == "RR" || x == "HC" || x == "GENERAL" || x == "RURAL");
            if (a > 0) { Address_Leading_Data = string.Join(" ", w.Take(a)); w = w.Skip(a).ToList(); }
            string all = string.Join(" ", w);
            Match m;
            if ((m = Regex.Match(all, @"^(?:PO|P O|POST OFFICE) BOX (\S+)$")).Success)
            {
                Address_Type = "POBOX"; Box_Type_Number = m.Groups[1].Value; Address_Out_Street = "PO BOX " + Box_Type_Number; return;
            }
            if ((m = Regex.Match(all, @"^(RR|RURAL ROUTE|HC|HIGHWAY CONTRACT) (\S+)(?: BOX (\S+))?$")).Success)
            {
                Address_Type = m.Groups[1].Value[0] == 'R' ? "RR" : "HC";
                Street_Number = m.Groups[2].Value; Box_Type_Number = m.Groups[3].Value;
                Address_Out_Street = Address_Type + " " + Street_Number + (Box_Type_Number.Length > 0 ? " BOX " + Box_Type_Number : "");
                return;
            }
            if (all == "GENERAL DELIVERY") { Address_Type = "General Delivery"; Address_Out_Street = all; return; }

            int n = w.Count, s = 0;
            Address_Type = n == 0 ? "Unknown" : "Street";
            if (n > 0 && char.IsDigit(w[0][0])) Street_Number = w[s++];
            for (int i = s + 1; i < n - 1; i++)
                if (Is("UNIT", w[i]))
                {
                    int k = w[i + 1] == "#" && i + 2 < n ? i + 2 : i + 1;
                    Address_Out_Suite = Std("UNIT", w[i]) + " " + string.Join(" ", w.Skip(k));
                    Address_Type = Std("UNIT", w[i]) == "STE" ? "Suite" : "Hi-Rise";
                    n = i;
                    break;
                }
            if (n - s > 1 && Is("DIR", w[s])) Street_Pre_Dir = Std("DIR", w[s++]);
            if (n - s > 1 && Is("DIR", w[n - 1])) Street_Post_Dir = Std("DIR", w[--n]);
            if (n - s > 1 && Is("SUFFIX", w[n - 1])) Street_Suffix = Std("SUFFIX", w[--n]);
            Street_Name = string.Join(" ", w.Skip(s).Take(n - s));
            Address_Out_Street = string.Join(" ", new[] { Street_Number, Street_Pre_Dir, Street_Name, Street_Suffix, Street_Post_Dir }.Where(x => x.Length > 0));
        }

        // Upper, lower or mixed case as Output_Case asks; directions and the state stay upper case in mixed case.
        void ApplyCase()
        {
            Func<string, string> c = x => x;
            if (string.Equals(Output_Case, "Lower", StringComparison.OrdinalIgnoreCase)) c = x => x.ToLowerInvariant();
            else if (string.Equals(Output_Case, "Mixed", StringComparison.OrdinalIgnoreCase))
                c = x => Regex.Replace(x.ToLowerInvariant(), @"\b[a-z]", l => l.Value.ToUpperInvariant());
            Func<string, string> d = x => x;
            if (string.Equals(Output_Case, "Lower", StringComparison.OrdinalIgnoreCase)) d = c;
            Address_Leading_Data = c(Address_Leading_Data); Street_Name = c(Street_Name); Street_Suffix = c(Street_Suffix); City = c(City);
            Street_Pre_Dir = d(Street_Pre_Dir); Street_Post_Dir = d(Street_Post_Dir); State = d(State);
            if (Address_Type == "Street" || Address_Type == "Suite" || Address_Type == "Hi-Rise")
                Address_Out_Street = string.Join(" ", new[] { Street_Number, Street_Pre_Dir, Street_Name, Street_Suffix, Street_Post_Dir }.Where(x => x.Length > 0));
            Address_Out_Suite = c(Address_Out_Suite);
        }

        static List<string> Words(string text)
        {
            return Regex.Matches(text.ToUpperInvariant().Replace("#", " # "), @"[^\s,.]+").Cast<Match>().Select(x => x.Value).ToList();
        }

        bool Is(string kind, string word) { return reference[kind].ContainsKey(word); }

        string Std(string kind, string word) { return reference[kind][word]; }

        // Reference file lines: KIND|WORD|STANDARD (kinds DIR, SUFFIX, UNIT, STATE); '#' starts a comment line.
        bool LoadReference()
        {
            if (referenceLoaded == Reference_File_Path) return true;
            if (string.IsNullOrEmpty(Reference_File_Path) || !File.Exists(Reference_File_Path)) return false;
            reference = new[] { "DIR", "SUFFIX", "UNIT", "STATE" }.ToDictionary(k => k, k => new Dictionary<string, string>());
            foreach (string line in File.ReadAllLines(Reference_File_Path))
            {
                string[] f = line.Split('|');
                if (f.Length == 3 && reference.ContainsKey(f[0])) reference[f[0]][f[1]] = f[2];
            }
            referenceLoaded = Reference_File_Path;
            return true;
        }
    }
}
