// Stand-in for the Tableau Hyper API (Tableau.HyperAPI, not served): the members the Tableau source and destination call.
// No database server runs: a database is an XML file holding its schemas, each table's columns (name, type, nullability)
// and rows; a connection reads it and writes it back after every change. The SQL it runs is what the components send:
// SELECT <columns> FROM <table>, UPDATE <table> SET ... WHERE ... and DELETE FROM <table> WHERE ..., with = and AND.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Tableau.HyperAPI
{
    public enum Telemetry { SendUsageDataToTableau, DoNotSendUsageDataToTableau }

    public enum CreateMode { None, Create, CreateIfNotExists, CreateAndReplace }

    public enum Nullability { Nullable, NotNullable }

    public class HyperException : Exception
    {
        public HyperException(string message) : base(message) { }
    }

    public sealed class Endpoint
    {
        internal Endpoint(string connectionDescriptor) { ConnectionDescriptor = connectionDescriptor; }
        public string ConnectionDescriptor { get; private set; }
    }

    /// <summary>The database server process: here only the endpoint connections name.</summary>
    public sealed class HyperProcess : IDisposable
    {
        public HyperProcess(Telemetry telemetry, string userAgent, Dictionary<string, string> parameters)
        {
            Endpoint = new Endpoint("inproc://" + Guid.NewGuid().ToString("N"));
            IsOpen = true;
        }

        public Endpoint Endpoint { get; private set; }
        public bool IsOpen { get; private set; }
        public void Close() { IsOpen = false; }
        public void Dispose() { Close(); }
    }

    /// <summary>An identifier; ToString gives it escaped (double-quoted), as SQL names it.</summary>
    public sealed class Name
    {
        public Name(string unescaped) { Unescaped = unescaped; }
        public string Unescaped { get; private set; }
        public override string ToString() { return Sql.EscapeName(Unescaped); }
    }

    public sealed class SchemaName
    {
        public SchemaName(string name) { Name = new Name(name); }
        public Name Name { get; private set; }
        public static implicit operator SchemaName(string name) { return new SchemaName(name); }
        public override string ToString() { return Name.ToString(); }
    }

    public sealed class TableName
    {
        public TableName(SchemaName schema, string name) { Schema = schema; Name = new Name(name); }
        public TableName(string name) : this(null, name) { }
        public SchemaName Schema { get; private set; }
        public Name Name { get; private set; }
        public static implicit operator TableName(string name) { return new TableName(name); }
        public override string ToString() { return (Schema == null ? string.Empty : Schema + ".") + Name; }
    }

    /// <summary>A column type; ToString gives its name (Int, Text, ...).</summary>
    public sealed class SqlType
    {
        readonly string m_tag;
        SqlType(string tag) { m_tag = tag; }
        public static SqlType Text() { return new SqlType("Text"); }
        public static SqlType Int() { return new SqlType("Int"); }
        public static SqlType Double() { return new SqlType("Double"); }
        public static SqlType Date() { return new SqlType("Date"); }
        public static SqlType Time() { return new SqlType("Time"); }
        public static SqlType Timestamp() { return new SqlType("Timestamp"); }
        public static SqlType Bool() { return new SqlType("Bool"); }
        internal static SqlType Parse(string tag) { return new SqlType(tag); }
        public override string ToString() { return m_tag; }
        /// <summary>The scale of a Numeric type; the stand-in's types carry none.</summary>
        public int Scale { get { return 0; } }

        /// <summary>A value as a column of this type holds it.</summary>
        internal object Convert(object value)
        {
            if (value == null) return null;
            switch (m_tag)
            {
                case "Int": return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case "Double": return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "Bool": return System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                case "Date": return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture).Date;
                case "Timestamp": return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                case "Time": return value is TimeSpan t ? t : value is DateTime d ? d.TimeOfDay : TimeSpan.Parse(System.Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                default: return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        internal string Format(object value)
        {
            switch (m_tag)
            {
                case "Date": return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case "Timestamp": return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                case "Time": return ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
                default: return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public sealed class TableDefinition
    {
        public sealed class Column
        {
            public Column(string name, SqlType type, Nullability nullability) { Name = new Name(name); Type = type; Nullability = nullability; }
            public Name Name { get; private set; }
            public SqlType Type { get; private set; }
            public Nullability Nullability { get; private set; }
        }

        readonly List<Column> m_columns = new List<Column>();

        public TableDefinition(TableName tableName) { TableName = tableName; }
        public TableName TableName { get; private set; }
        public IReadOnlyList<Column> Columns { get { return m_columns; } }

        public TableDefinition AddColumn(string name, SqlType type, Nullability nullability)
        {
            m_columns.Add(new Column(name, type, nullability));
            return this;
        }
    }

    /// <summary>A connection to a database file.</summary>
    public sealed class Connection : IDisposable
    {
        const string DefaultSchema = "public";
        readonly string m_file;
        internal readonly XElement Database;

        public Connection(Endpoint endpoint, string database) : this(endpoint, database, CreateMode.None) { }

        public Connection(Endpoint endpoint, string database, CreateMode mode)
        {
            m_file = database;
            bool exists = File.Exists(database);
            if (mode == CreateMode.None && !exists)
                throw new HyperException("The database \"" + database + "\" does not exist.");
            if (mode == CreateMode.Create && exists)
                throw new HyperException("The database \"" + database + "\" already exists.");
            Database = exists && mode != CreateMode.CreateAndReplace ? XElement.Load(database) : new XElement("database", new XElement("schema", new XAttribute("name", DefaultSchema)));
            Save();
            Catalog = new Catalog(this);
            IsOpen = true;
        }

        public Catalog Catalog { get; private set; }
        public bool IsOpen { get; private set; }
        public void Close() { IsOpen = false; }
        public void Dispose() { Close(); }

        internal void Save() { Database.Save(m_file); }

        internal XElement Table(TableName name)
        {
            string schema = name.Schema == null ? DefaultSchema : name.Schema.Name.Unescaped;
            return Database.Elements("schema").Where(s => (string)s.Attribute("name") == schema).Elements("table")
                .FirstOrDefault(t => (string)t.Attribute("name") == name.Name.Unescaped)
                ?? throw new HyperException("The table " + name + " does not exist.");
        }

        internal static TableDefinition Definition(XElement table)
        {
            var definition = new TableDefinition(new TableName(new SchemaName((string)table.Parent.Attribute("name")), (string)table.Attribute("name")));
            foreach (var c in table.Elements("column"))
                definition.AddColumn((string)c.Attribute("name"), SqlType.Parse((string)c.Attribute("type")),
                    (string)c.Attribute("nullable") == "false" ? Nullability.NotNullable : Nullability.Nullable);
            return definition;
        }

        internal static object[] Values(TableDefinition definition, XElement row)
        {
            var cells = row.Elements("v").ToArray();
            return definition.Columns.Select((c, i) => cells[i].Attribute("null") != null ? null : ParseValue(c.Type, cells[i].Value)).ToArray();
        }

        static object ParseValue(SqlType type, string text)
        {
            return type.ToString() == "Time" ? TimeSpan.ParseExact(text, "c", CultureInfo.InvariantCulture) : type.Convert(text);
        }

        internal static XElement Row(TableDefinition definition, object[] values)
        {
            if (values.Length != definition.Columns.Count)
                throw new HyperException("A row of " + values.Length + " values for " + definition.Columns.Count + " columns.");
            return new XElement("row", definition.Columns.Select((c, i) =>
            {
                object v = c.Type.Convert(values[i]);
                if (v == null && c.Nullability == Nullability.NotNullable)
                    throw new HyperException("The column " + c.Name + " is not nullable.");
                return v == null ? new XElement("v", new XAttribute("null", "1")) : new XElement("v", c.Type.Format(v));
            }));
        }

        public Result ExecuteQuery(string query)
        {
            Match m = Regex.Match(query, @"^\s*SELECT\s+(.+?)\s+FROM\s+(.+?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new HyperException("Syntax error: " + query);
            XElement table = Table(ParseTableName(m.Groups[2].Value));
            TableDefinition definition = Definition(table);
            var indexes = new List<int>();
            foreach (string column in SplitList(m.Groups[1].Value))
            {
                int i = definition.Columns.ToList().FindIndex(c => c.Name.Unescaped == ParseName(column));
                if (i < 0) throw new HyperException("The column " + column + " does not exist.");
                indexes.Add(i);
            }
            var rows = table.Elements("row").Select(r => { object[] all = Values(definition, r); return indexes.Select(i => all[i]).ToArray(); }).ToList();
            return new Result(rows);
        }

        public int ExecuteCommand(string command)
        {
            Match update = Regex.Match(command, @"^\s*UPDATE\s+(.+?)\s+SET\s+(.+?)\s+WHERE\s+(.+?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match delete = Regex.Match(command, @"^\s*DELETE\s+FROM\s+(.+?)\s+WHERE\s+(.+?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!update.Success && !delete.Success)
                throw new HyperException("Syntax error: " + command);
            XElement table = Table(ParseTableName((update.Success ? update : delete).Groups[1].Value));
            TableDefinition definition = Definition(table);
            var where = Assignments(definition, (update.Success ? update.Groups[3] : delete.Groups[2]).Value, "AND");
            var set = update.Success ? Assignments(definition, update.Groups[2].Value, ",") : null;
            int count = 0;
            foreach (XElement row in table.Elements("row").ToList())
            {
                object[] values = Values(definition, row);
                if (!where.All(w => string.Equals(definition.Columns[w.Key].Type.Format(values[w.Key] ?? string.Empty), w.Value)))
                    continue;
                count++;
                if (set == null)
                {
                    row.Remove();
                    continue;
                }
                foreach (var s in set)
                    values[s.Key] = s.Value;
                row.ReplaceWith(Row(definition, values));
            }
            Save();
            return count;
        }

        /// <summary>column = 'literal' pairs split by the separator, by column index; the literal as the column's type reads it.</summary>
        static List<KeyValuePair<int, string>> Assignments(TableDefinition definition, string text, string separator)
        {
            var list = new List<KeyValuePair<int, string>>();
            string pattern = separator == "," ? @"\s*,\s*" : @"\s+AND\s+";
            foreach (string part in SplitOutsideQuotes(text, pattern))
            {
                Match m = Regex.Match(part, @"^\s*(""(?:[^""]|"""")*""|\w+)\s*=\s*'((?:[^']|'')*)'\s*$", RegexOptions.Singleline);
                if (!m.Success)
                    throw new HyperException("Syntax error at: " + part);
                int i = definition.Columns.ToList().FindIndex(c => c.Name.Unescaped == ParseName(m.Groups[1].Value));
                if (i < 0) throw new HyperException("The column " + m.Groups[1].Value + " does not exist.");
                string literal = m.Groups[2].Value.Replace("''", "'");
                object value = literal.Length == 0 && definition.Columns[i].Type.ToString() != "Text" ? null : definition.Columns[i].Type.Convert(literal);
                list.Add(new KeyValuePair<int, string>(i, value == null ? null : definition.Columns[i].Type.Format(value)));
            }
            return list;
        }

        static IEnumerable<string> SplitOutsideQuotes(string text, string separatorPattern)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quote != '\0') { if (ch == quote) quote = '\0'; current.Append(ch); continue; }
                if (ch == '\'' || ch == '"') { quote = ch; current.Append(ch); continue; }
                Match m = Regex.Match(text.Substring(i), "^" + separatorPattern, RegexOptions.IgnoreCase);
                if (m.Success) { parts.Add(current.ToString()); current.Clear(); i += m.Length - 1; continue; }
                current.Append(ch);
            }
            parts.Add(current.ToString());
            return parts;
        }

        static IEnumerable<string> SplitList(string text)
        {
            return SplitOutsideQuotes(text, @"\s*,\s*");
        }

        static string ParseName(string text)
        {
            text = text.Trim();
            return text.StartsWith("\"") && text.EndsWith("\"") && text.Length > 1 ? text.Substring(1, text.Length - 2).Replace("\"\"", "\"") : text;
        }

        static TableName ParseTableName(string text)
        {
            var parts = SplitOutsideQuotes(text.Trim(), @"\.").ToArray();
            return parts.Length == 2 ? new TableName(new SchemaName(ParseName(parts[0])), ParseName(parts[1])) : new TableName(ParseName(parts[0]));
        }
    }

    public sealed class Catalog
    {
        readonly Connection m_connection;

        internal Catalog(Connection connection) { m_connection = connection; }

        public IEnumerable<SchemaName> GetSchemaNames()
        {
            return m_connection.Database.Elements("schema").Select(s => new SchemaName((string)s.Attribute("name"))).ToList();
        }

        public IEnumerable<TableName> GetTableNames(SchemaName schema)
        {
            return m_connection.Database.Elements("schema").Where(s => (string)s.Attribute("name") == schema.Name.Unescaped)
                .Elements("table").Select(t => new TableName(schema, (string)t.Attribute("name"))).ToList();
        }

        public TableDefinition GetTableDefinition(TableName name)
        {
            return Connection.Definition(m_connection.Table(name));
        }

        public void CreateTableIfNotExists(TableDefinition definition)
        {
            string schemaName = definition.TableName.Schema == null ? "public" : definition.TableName.Schema.Name.Unescaped;
            XElement schema = m_connection.Database.Elements("schema").FirstOrDefault(s => (string)s.Attribute("name") == schemaName)
                ?? throw new HyperException("The schema " + definition.TableName.Schema + " does not exist.");
            if (schema.Elements("table").Any(t => (string)t.Attribute("name") == definition.TableName.Name.Unescaped))
                return;
            schema.Add(new XElement("table", new XAttribute("name", definition.TableName.Name.Unescaped),
                definition.Columns.Select(c => new XElement("column", new XAttribute("name", c.Name.Unescaped), new XAttribute("type", c.Type),
                    new XAttribute("nullable", c.Nullability == Nullability.Nullable ? "true" : "false")))));
            m_connection.Save();
        }
    }

    /// <summary>Rows added to a table: kept until Execute, then written in one go.</summary>
    public sealed class Inserter : IDisposable
    {
        readonly Connection m_connection;
        readonly TableDefinition m_definition;
        readonly List<object[]> m_rows = new List<object[]>();

        public Inserter(Connection connection, TableDefinition definition)
        {
            m_connection = connection;
            m_definition = connection.Catalog.GetTableDefinition(definition.TableName);
        }

        public void AddRows(IEnumerable<object[]> rows) { m_rows.AddRange(rows); }

        public void Execute()
        {
            XElement table = m_connection.Table(m_definition.TableName);
            foreach (object[] row in m_rows)
                table.Add(Connection.Row(m_definition, row));
            m_rows.Clear();
            m_connection.Save();
        }

        public void Dispose() { m_rows.Clear(); }
    }

    public sealed class Result : IDisposable
    {
        readonly List<object[]> m_rows;
        int m_index = -1;

        internal Result(List<object[]> rows) { m_rows = rows; }

        public bool NextRow() { return ++m_index < m_rows.Count; }
        public object[] GetValues() { return (object[])m_rows[m_index].Clone(); }
        public void Dispose() { }
    }

    public static class Sql
    {
        public static string EscapeName(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }
        public static string EscapeStringLiteral(string value) { return "'" + (value ?? string.Empty).Replace("'", "''") + "'"; }
    }
}
