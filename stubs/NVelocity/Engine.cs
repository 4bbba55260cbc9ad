// Stand-in for the NVelocity template engine (not served): a small Velocity interpreter ($refs, #set, #if, #foreach, #macro).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NVelocity.Context;
using NVelocity.Runtime;
using NVelocity.Runtime.Directive;

namespace NVelocity.Context
{
    public interface IContext
    {
        object Put(string key, object value);
        object Get(string key);
        bool ContainsKey(object key);
    }
}

namespace NVelocity
{
    /// <summary>The values a template is merged with.</summary>
    public class VelocityContext : IContext
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);
        readonly IContext parent;

        public VelocityContext() { }
        public VelocityContext(IContext inner) { parent = inner; }

        public object Put(string key, object value) { values[key] = value; return value; }
        public object Get(string key) => values.TryGetValue(key, out object v) ? v : parent?.Get(key);
        public bool ContainsKey(object key) => values.ContainsKey(Convert.ToString(key)) || (parent?.ContainsKey(key) ?? false);
    }

    /// <summary>A parsed template: its text, references and directives.</summary>
    public class Template
    {
        internal List<Node> Nodes;

        public string Name { get; set; }
        public string Encoding { get; set; }

        internal static Template Parse(string name, string text)
        {
            var t = new Template { Name = name };
            t.Nodes = new Parser(text, name).ParseBlock(out _);
            return t;
        }

        public void Merge(IContext context, TextWriter writer)
        {
            var scope = new VelocityContext(context);
            foreach (Node n in Nodes)
                n.Render(scope, writer);
        }
    }

    internal abstract class Node
    {
        public abstract void Render(VelocityContext ctx, TextWriter w);
    }

    internal sealed class TextNode : Node
    {
        public string Text;
        public override void Render(VelocityContext ctx, TextWriter w) => w.Write(Text);
    }

    internal sealed class RefNode : Node
    {
        public Expr Ref; public string Source; public bool Quiet;
        public override void Render(VelocityContext ctx, TextWriter w)
        {
            object v = Ref.Eval(ctx);
            w.Write(v == null ? (Quiet ? string.Empty : Source) : Expr.ToText(v));
        }
    }

    internal sealed class SetNode : Node
    {
        public string Name; public Expr Value;
        public override void Render(VelocityContext ctx, TextWriter w) => ctx.Put(Name, Value.Eval(ctx));
    }

    internal sealed class IfNode : Node
    {
        public List<KeyValuePair<Expr, List<Node>>> Branches = new List<KeyValuePair<Expr, List<Node>>>();
        public List<Node> Else;
        public override void Render(VelocityContext ctx, TextWriter w)
        {
            foreach (var b in Branches)
                if (Expr.Truth(b.Key.Eval(ctx))) { foreach (Node n in b.Value) n.Render(ctx, w); return; }
            if (Else != null)
                foreach (Node n in Else) n.Render(ctx, w);
        }
    }

    internal sealed class ForeachNode : Node
    {
        public string Var; public Expr Source; public List<Node> Body;
        public override void Render(VelocityContext ctx, TextWriter w)
        {
            object src = Source.Eval(ctx);
            if (!(src is IEnumerable e) || src is string)
                return;
            int count = 0;
            foreach (object item in e)
            {
                ctx.Put(Var, item);
                ctx.Put("velocityCount", ++count);
                foreach (Node n in Body) n.Render(ctx, w);
            }
        }
    }

    internal sealed class MacroCallNode : Node
    {
        public string Name; public List<Expr> Args; public string Template;
        public override void Render(VelocityContext ctx, TextWriter w)
        {
            VelocimacroProxy m = (VelocimacroProxy)RuntimeSingleton.GetVelocimacro(Name, Template);
            if (m == null) { w.Write("#" + Name); return; }
            var scope = new VelocityContext(ctx);
            for (int i = 1; i < m.ArgArray.Length; i++)
                scope.Put(m.ArgArray[i], i - 1 < Args.Count ? Args[i - 1].Eval(ctx) : null);
            foreach (Node n in m.Body) n.Render(scope, w);
        }
    }

    /// <summary>An expression: literal, list, reference chain, or operator.</summary>
    internal abstract class Expr
    {
        public abstract object Eval(VelocityContext ctx);

        public static bool Truth(object v) => v != null && !(v is bool b && !b);

        public static string ToText(object v) => v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    internal sealed class Literal : Expr
    {
        public object Value; public bool Interpolate; public string TemplateName;
        public override object Eval(VelocityContext ctx)
        {
            if (!Interpolate || !(Value is string s) || s.IndexOf('$') < 0)
                return Value;
            var w = new StringWriter();
            foreach (Node n in new Parser(s, TemplateName).ParseBlock(out _)) n.Render(ctx, w);
            return w.ToString();
        }
    }

    internal sealed class ListExpr : Expr
    {
        public List<Expr> Items;
        public override object Eval(VelocityContext ctx) => new ArrayList(Items.Select(i => i.Eval(ctx)).ToArray());
    }

    internal sealed class RefExpr : Expr
    {
        public string Name;
        public List<KeyValuePair<string, List<Expr>>> Members = new List<KeyValuePair<string, List<Expr>>>();

        public override object Eval(VelocityContext ctx)
        {
            object v = ctx.Get(Name);
            foreach (var m in Members)
            {
                if (v == null) return null;
                v = Member(v, m.Key, m.Value?.Select(a => a.Eval(ctx)).ToArray());
            }
            return v;
        }

        static object Member(object target, string name, object[] args)
        {
            Type t = target.GetType();
            if (args == null)
            {
                if (target is IDictionary d && d.Contains(name)) return d[name];
                PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target, null);
                MethodInfo getter = t.GetMethod("get" + name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, null, Type.EmptyTypes, null);
                if (getter != null) return getter.Invoke(target, null);
                args = new object[0];
            }
            foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.GetParameters().Length == args.Length))
            {
                try
                {
                    object[] converted = mi.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                    return mi.Invoke(target, converted);
                }
                catch (InvalidCastException) { }
                catch (FormatException) { }
            }
            return null;
        }
    }

    internal sealed class OpExpr : Expr
    {
        public string Op; public Expr Left, Right;

        public override object Eval(VelocityContext ctx)
        {
            switch (Op)
            {
                case "!": return !Truth(Right.Eval(ctx));
                case "&&": return Truth(Left.Eval(ctx)) && Truth(Right.Eval(ctx));
                case "||": return Truth(Left.Eval(ctx)) || Truth(Right.Eval(ctx));
            }
            object a = Left.Eval(ctx), b = Right.Eval(ctx);
            if (Op == "==" || Op == "!=")
            {
                bool eq = IsNumber(a) && IsNumber(b) ? Convert.ToDecimal(a) == Convert.ToDecimal(b) : string.Equals(a == null ? null : ToText(a), b == null ? null : ToText(b));
                return Op == "==" ? eq : !eq;
            }
            if (Op == "+" && !(IsNumber(a) && IsNumber(b)))
                return ToText(a) + ToText(b);
            decimal x = Convert.ToDecimal(a, CultureInfo.InvariantCulture), y = Convert.ToDecimal(b, CultureInfo.InvariantCulture);
            switch (Op)
            {
                case "<": return x < y;
                case ">": return x > y;
                case "<=": return x <= y;
                case ">=": return x >= y;
                case "+": return Num(x + y);
                case "-": return Num(x - y);
                case "*": return Num(x * y);
                case "/": return y == 0 ? null : Num(x / y);
                case "%": return y == 0 ? null : Num(x % y);
            }
            return null;
        }

        static bool IsNumber(object v) => v is int || v is long || v is decimal || v is double || v is float || v is short || v is byte;
        static object Num(decimal d) => d == decimal.Truncate(d) && d >= int.MinValue && d <= int.MaxValue ? (object)(int)d : d;
    }

    /// <summary>Reads template text into nodes.</summary>
    internal sealed class Parser
    {
        readonly string s; readonly string name; int i;

        public Parser(string text, string templateName) { s = text ?? string.Empty; name = templateName; }

        /// <summary>Parses until #end, #else or #elseif (returned in stop) or the end of the text.</summary>
        public List<Node> ParseBlock(out string stop)
        {
            var nodes = new List<Node>();
            var text = new StringBuilder();
            stop = null;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length && (s[i + 1] == '$' || s[i + 1] == '#')) { text.Append(s[i + 1]); i += 2; continue; }
                if (c == '#' && i + 1 < s.Length && s[i + 1] == '#') { while (i < s.Length && s[i] != '\n') i++; i++; continue; }
                if (c == '#' && i + 1 < s.Length && s[i + 1] == '*') { int e = s.IndexOf("*#", i + 2, StringComparison.Ordinal); i = e < 0 ? s.Length : e + 2; continue; }
                if (c == '$' && TryRef(out Node rn)) { Flush(text, nodes); nodes.Add(rn); continue; }
                if (c == '#')
                {
                    int save = i;
                    string word = Directive();
                    if (word != null)
                    {
                        if (word == "end" || word == "else" || word == "elseif") { Flush(text, nodes); stop = word; return nodes; }
                        Node d = ParseDirective(word);
                        if (d != null || word == "macro") { Flush(text, nodes); if (d != null) nodes.Add(d); SkipLineEnd(); continue; }
                    }
                    i = save;
                }
                text.Append(c);
                i++;
            }
            Flush(text, nodes);
            return nodes;
        }

        static void Flush(StringBuilder text, List<Node> nodes)
        {
            if (text.Length > 0) { nodes.Add(new TextNode { Text = text.ToString() }); text.Clear(); }
        }

        void SkipLineEnd()
        {
            int j = i;
            while (j < s.Length && (s[j] == ' ' || s[j] == '\t')) j++;
            if (j < s.Length && s[j] == '\n') i = j + 1;
            else if (j + 1 < s.Length && s[j] == '\r' && s[j + 1] == '\n') i = j + 2;
        }

        string Directive()
        {
            int j = i + 1;
            bool brace = j < s.Length && s[j] == '{';
            if (brace) j++;
            int start = j;
            while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_')) j++;
            if (j == start) return null;
            string word = s.Substring(start, j - start);
            if (brace) { if (j >= s.Length || s[j] != '}') return null; j++; }
            i = j;
            return word;
        }

        Node ParseDirective(string word)
        {
            switch (word)
            {
                case "set":
                {
                    Expect('(');
                    SkipWs(); Expect('$'); string var = Ident(); SkipWs(); Expect('='); Expr v = ParseExpr(); SkipWs(); Expect(')');
                    return new SetNode { Name = var, Value = v };
                }
                case "if":
                {
                    var node = new IfNode();
                    Expect('('); Expr cond = ParseExpr(); SkipWs(); Expect(')');
                    while (true)
                    {
                        List<Node> body = ParseBlock(out string stop);
                        node.Branches.Add(new KeyValuePair<Expr, List<Node>>(cond, body));
                        if (stop == "elseif") { Expect('('); cond = ParseExpr(); SkipWs(); Expect(')'); continue; }
                        if (stop == "else") { node.Else = ParseBlock(out stop); }
                        return node;
                    }
                }
                case "foreach":
                {
                    Expect('('); SkipWs(); Expect('$'); string var = Ident(); SkipWs();
                    if (Ident() != "in") throw new FormatException("#foreach needs 'in' in " + name);
                    Expr src = ParseExpr(); SkipWs(); Expect(')');
                    return new ForeachNode { Var = var, Source = src, Body = ParseBlock(out _) };
                }
                case "macro":
                {
                    Expect('('); SkipWs(); string macro = Ident();
                    var args = new List<string> { macro };
                    while (true)
                    {
                        SkipWs(); if (Peek() == ',') { i++; SkipWs(); }
                        if (Peek() == '$') { i++; args.Add(Ident()); continue; }
                        break;
                    }
                    Expect(')');
                    List<Node> body = ParseBlock(out _);
                    RuntimeSingleton.AddVelocimacro(new VelocimacroProxy { Name = macro, ArgArray = args.ToArray(), Body = body }, name);
                    return null;
                }
            }
            if (RuntimeSingleton.HasVelocimacro(word, name) && Peek() == '(')
            {
                i++;
                var args = new List<Expr>();
                while (true)
                {
                    SkipWs();
                    if (Peek() == ')') { i++; break; }
                    if (Peek() == ',') { i++; continue; }
                    args.Add(ParsePrimary());
                }
                return new MacroCallNode { Name = word, Args = args, Template = name };
            }
            return null;
        }

        bool TryRef(out Node node)
        {
            node = null;
            int start = i, j = i + 1;
            bool quiet = j < s.Length && s[j] == '!';
            if (quiet) j++;
            bool brace = j < s.Length && s[j] == '{';
            if (brace) j++;
            if (j >= s.Length || !(char.IsLetter(s[j]) || s[j] == '_')) return false;
            i = j;
            RefExpr r = RefChain(brace);
            if (brace) { if (Peek() != '}') { i = start; return false; } i++; }
            node = new RefNode { Ref = r, Quiet = quiet, Source = s.Substring(start, i - start) };
            return true;
        }

        RefExpr RefChain(bool inBraces)
        {
            var r = new RefExpr { Name = Ident() };
            while (i + 1 < s.Length && s[i] == '.' && (char.IsLetter(s[i + 1]) || s[i + 1] == '_'))
            {
                i++;
                string member = Ident();
                List<Expr> args = null;
                if (Peek() == '(')
                {
                    i++; args = new List<Expr>();
                    while (true)
                    {
                        SkipWs();
                        if (Peek() == ')') { i++; break; }
                        if (Peek() == ',') { i++; continue; }
                        args.Add(ParseExpr());
                    }
                }
                r.Members.Add(new KeyValuePair<string, List<Expr>>(member, args));
            }
            return r;
        }

        Expr ParseExpr() => ParseBinary(0);

        static readonly string[][] Levels = { new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<=", ">=", "<", ">" }, new[] { "+", "-" }, new[] { "*", "/", "%" } };

        Expr ParseBinary(int level)
        {
            if (level == Levels.Length) return ParseUnary();
            Expr left = ParseBinary(level + 1);
            while (true)
            {
                SkipWs();
                string op = Levels[level].FirstOrDefault(o => string.CompareOrdinal(s, i, o, 0, o.Length) == 0);
                if (op != null) i += op.Length;
                else op = WordOp(level);
                if (op == null) return left;
                Expr right = ParseBinary(level + 1);
                left = new OpExpr { Op = op, Left = left, Right = right };
            }
        }

        string WordOp(int level)
        {
            string[][] words = { new[] { "or" }, new[] { "and" }, new[] { "eq", "ne" }, new[] { "le", "ge", "lt", "gt" } };
            string[][] ops = { new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<=", ">=", "<", ">" } };
            if (level >= words.Length) return null;
            for (int k = 0; k < words[level].Length; k++)
            {
                string wd = words[level][k];
                if (string.CompareOrdinal(s, i, wd, 0, wd.Length) == 0 && i + wd.Length < s.Length && !char.IsLetterOrDigit(s[i + wd.Length]))
                {
                    i += wd.Length;
                    return ops[level][k];
                }
            }
            return null;
        }

        Expr ParseUnary()
        {
            SkipWs();
            if (Peek() == '!' ) { i++; return new OpExpr { Op = "!", Right = ParseUnary() }; }
            return ParsePrimary();
        }

        Expr ParsePrimary()
        {
            SkipWs();
            char c = Peek();
            if (c == '(') { i++; Expr e = ParseExpr(); SkipWs(); Expect(')'); return e; }
            if (c == '"' || c == '\'')
            {
                i++; int start = i;
                while (i < s.Length && s[i] != c) i++;
                string text = s.Substring(start, i - start); i++;
                return new Literal { Value = text, Interpolate = c == '"', TemplateName = name };
            }
            if (c == '[')
            {
                i++; var items = new List<Expr>();
                while (true)
                {
                    SkipWs();
                    if (Peek() == ']') { i++; break; }
                    if (Peek() == ',') { i++; continue; }
                    items.Add(ParseExpr());
                }
                return new ListExpr { Items = items };
            }
            if (c == '$')
            {
                i++;
                bool brace = Peek() == '{';
                if (brace) i++;
                RefExpr r = RefChain(brace);
                if (brace) Expect('}');
                return r;
            }
            if (char.IsDigit(c) || (c == '-' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
            {
                int start = i++;
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                string num = s.Substring(start, i - start);
                return new Literal { Value = num.Contains(".") ? (object)decimal.Parse(num, CultureInfo.InvariantCulture) : int.Parse(num, CultureInfo.InvariantCulture) };
            }
            string word = Ident();
            if (word == "true") return new Literal { Value = true };
            if (word == "false") return new Literal { Value = false };
            throw new FormatException("Unexpected '" + c + "' in template " + name + " at " + i);
        }

        string Ident()
        {
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
            return s.Substring(start, i - start);
        }

        char Peek() => i < s.Length ? s[i] : '\0';

        void SkipWs() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        void Expect(char c)
        {
            SkipWs();
            if (Peek() != c) throw new FormatException("Expected '" + c + "' in template " + name + " at " + i);
            i++;
        }
    }
}
