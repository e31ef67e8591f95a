// Stand-in for ADODB, the COM library of Windows' ActiveX Data Objects, as the program uses it
// against Access (Jet) database files. Neither exists off Windows: this small replacement keeps
// the members the code calls and hands the work to SQLite through Mono.Data.Sqlite, one SQLite
// file per database (the file named by the connection string's Data Source). Values come back as
// the CLR types Jet gives for each column's declared type, and the Jet SQL the code writes is
// translated where SQLite does not already take it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADODB
{
    public enum CursorTypeEnum { adOpenKeyset = 1, adOpenDynamic = 2, adOpenStatic = 3 }
    public enum LockTypeEnum { adLockReadOnly = 1, adLockPessimistic = 2, adLockOptimistic = 3, adLockBatchOptimistic = 4 }
    public enum AffectEnum { adAffectCurrent = 1, adAffectAll = 3 }
    public enum CommandTypeEnum { adCmdText = 1 }
    public enum DataTypeEnum { adInteger = 3, adSingle = 4, adDouble = 5, adVariant = 12, adVarWChar = 202 }
    public enum ParameterDirectionEnum { adParamInput = 1 }

    public class Connection
    {
        internal SqliteConnection db;

        /// <summary>
        /// Only the Data Source is read here; the provider, UserID, Password and Options are
        /// ignored, where ADO passes them to the provider.
        /// </summary>
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            Match m = Regex.Match(ConnectionString, @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase);
            if (!m.Success) throw new ArgumentException("No Data Source in connection string: " + ConnectionString);
            JetFunctions.register();
            db = new SqliteConnection("Data Source=" + m.Groups[1].Value.Trim() + ";Version=3");
            db.Open();
        }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options)
        {
            return run(CommandText, new List<object>(), out RecordsAffected);
        }

        internal Recordset run(string sql, List<object> values, out object recordsAffected)
        {
            string text = Jet.translate(sql);
            recordsAffected = 0;
            Recordset rs = new Recordset();
            if (Regex.IsMatch(text, @"^\s*select\b", RegexOptions.IgnoreCase))
            {
                rs.load(this, text, values, LockTypeEnum.adLockReadOnly);
                return rs;
            }
            using (SqliteCommand cmd = Jet.command(db, text, values))
            {
                recordsAffected = cmd.ExecuteNonQuery();
            }
            return rs;
        }

        public void Close()
        {
            if (db != null) db.Close();
            db = null;
        }
    }

    public class ConnectionClass : Connection { }

    public class Parameter
    {
        public object Value;
    }

    public class Parameters
    {
        internal List<Parameter> list = new List<Parameter>();
        public void Append(object Object) { list.Add((Parameter)Object); }
    }

    public class Command
    {
        public Connection ActiveConnection;
        public string CommandText;
        public CommandTypeEnum CommandType;
        public Parameters Parameters = new Parameters();

        /// <summary>
        /// Name, Type, Direction and Size are dropped and only Value is kept, whereas ADO's
        /// CreateParameter sets all of them on the parameter, so values reach SQLite without the
        /// given type.
        /// </summary>
        public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
        {
            return new Parameter { Value = Value };
        }

        /// <summary>
        /// The Parameters argument is ignored and the appended parameters are always used; in ADO a
        /// value array passed here takes their place.
        /// </summary>
        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options)
        {
            return ActiveConnection.run(CommandText, values(), out RecordsAffected);
        }

        internal List<object> values()
        {
            return Parameters.list.ConvertAll(p => p.Value);
        }
    }

    public class Field
    {
        readonly Recordset owner;
        readonly string name;
        internal Field(Recordset owner, string name) { this.owner = owner; this.name = name; }
        public object Value
        {
            get { return owner.get(name); }
            set { owner.set(name, value); }
        }
    }

    public class Fields
    {
        readonly Recordset owner;
        internal Fields(Recordset owner) { this.owner = owner; }
        public Field this[object Index] { get { return new Field(owner, owner.columnName(Index)); } }
    }

    public class Recordset
    {
        class Row
        {
            public Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public bool isNew;
            public long rowid = -1;
        }

        Connection con;
        List<string> columns = new List<string>();
        List<Row> rows = new List<Row>();
        int pos;
        bool immediate;
        string table;
        Dictionary<string, string> tableTypes;

        public Fields Fields { get { return new Fields(this); } }
        public bool EOF { get { return rows.Count == 0 || pos >= rows.Count; } }
        public bool BOF { get { return rows.Count == 0 || pos < 0; } }

        /// <summary>
        /// CursorType is ignored: every query is read into memory at once, so the recordset is a
        /// fixed snapshot whatever cursor is asked for, unlike an ADO keyset or dynamic cursor.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            Command command = Source as Command;
            if (command != null)
                load(command.ActiveConnection, Jet.translate(command.CommandText), command.values(), LockType);
            else
                load((Connection)ActiveConnection, Jet.translate((string)Source), new List<object>(), LockType);
        }

        internal void load(Connection connection, string sql, List<object> values, LockTypeEnum lockType)
        {
            con = connection;
            columns.Clear();
            rows.Clear();
            pos = 0;
            immediate = lockType == LockTypeEnum.adLockOptimistic || lockType == LockTypeEnum.adLockPessimistic;
            // A query on one table, with plain columns, can be written back: its rows carry their rowid.
            Match single = Regex.Match(sql, @"^\s*select\s+(?!distinct\b)(?<cols>.*?)\s+from\s+\[?(?<table>\w+)\]?(\s+(where|order)\b.*)?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            table = single.Success && !single.Groups["cols"].Value.Contains("(") ? single.Groups["table"].Value : null;
            if (table != null)
            {
                sql = "SELECT rowid AS __rowid, " + sql.Substring(single.Groups["cols"].Index);
                tableTypes = Jet.columnTypes(con.db, table);
            }
            using (SqliteCommand cmd = Jet.command(con.db, sql, values))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++) columns.Add(reader.GetName(i));
                while (reader.Read())
                {
                    Row row = new Row();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                        if (columns[i] == "__rowid") { row.rowid = Convert.ToInt64(value); continue; }
                        if (!row.values.ContainsKey(columns[i]))
                            row.values[columns[i]] = Jet.toClr(value, Jet.declaredType(reader, i));
                    }
                    rows.Add(row);
                }
            }
            columns.Remove("__rowid");
        }

        internal string columnName(object index)
        {
            if (index is int) return columns[(int)index];
            string name = (string)index;
            foreach (string c in columns)
                if (string.Equals(c, name, StringComparison.OrdinalIgnoreCase)) return c;
            throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal: " + name);
        }

        Row current()
        {
            if (EOF || BOF) throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            return rows[pos];
        }

        internal object get(string name)
        {
            object value;
            return current().values.TryGetValue(name, out value) ? value : DBNull.Value;
        }

        /// <summary>
        /// A field can be set here on any recordset, even one opened read-only, which ADO refuses
        /// with an error.
        /// </summary>
        internal void set(string name, object value)
        {
            Row row = current();
            string type = null;
            if (tableTypes != null) tableTypes.TryGetValue(name, out type);
            row.values[name] = Jet.toClr(value ?? DBNull.Value, type);
            row.changed.Add(name);
        }

        /// <summary>
        /// FieldList and Values are ignored, unlike ADO, where they fill the new record's fields.
        /// </summary>
        public void AddNew(object FieldList = null, object Values = null)
        {
            leave();
            rows.Add(new Row { isNew = true });
            pos = rows.Count - 1;
        }

        public void UpdateBatch(AffectEnum AffectRecords = AffectEnum.adAffectAll)
        {
            if (AffectRecords == AffectEnum.adAffectCurrent)
            {
                if (!EOF && !BOF) save(rows[pos]);
            }
            else
            {
                foreach (Row row in rows) save(row);
            }
        }

        void save(Row row)
        {
            if (!row.isNew && row.changed.Count == 0) return;
            List<string> names = new List<string>(row.changed);
            List<object> values = names.ConvertAll(n => row.values[n]);
            string sql;
            if (row.isNew)
            {
                sql = "INSERT INTO [" + table + "] (" + string.Join(",", names.ConvertAll(n => "[" + n + "]"))
                    + ") VALUES (" + string.Join(",", names.ConvertAll(n => "?")) + ")";
                if (names.Count == 0) sql = "INSERT INTO [" + table + "] DEFAULT VALUES";
            }
            else
            {
                sql = "UPDATE [" + table + "] SET " + string.Join(",", names.ConvertAll(n => "[" + n + "]=?")) + " WHERE rowid=?";
                values.Add(row.rowid);
            }
            using (SqliteCommand cmd = Jet.command(con.db, sql, values))
            {
                cmd.ExecuteNonQuery();
            }
            if (row.isNew)
            {
                using (SqliteCommand cmd = new SqliteCommand("SELECT last_insert_rowid()", con.db))
                    row.rowid = Convert.ToInt64(cmd.ExecuteScalar());
                foreach (KeyValuePair<string, string> column in tableTypes)
                    if (!row.values.ContainsKey(column.Key) && column.Value == "COUNTER") row.values[column.Key] = (int)row.rowid;
            }
            row.isNew = false;
            row.changed.Clear();
        }

        // In immediate update mode ADO saves an edited row as the cursor leaves it.
        void leave()
        {
            if (immediate && !EOF && !BOF) save(rows[pos]);
        }

        public void MoveFirst() { leave(); pos = 0; }
        public void MoveLast() { leave(); pos = rows.Count - 1; }
        /// <summary>
        /// Moving past EOF, or below before BOF, leaves the position unchanged here, whereas ADO
        /// raises an error.
        /// </summary>
        public void MoveNext() { leave(); if (pos < rows.Count) pos++; }
        public void MovePrevious() { leave(); if (pos >= 0) pos--; }

        public void Close()
        {
            leave();
            rows.Clear();
            columns.Clear();
            tableTypes = null;
        }
    }

    public class RecordsetClass : Recordset { }

    // Jet's ways that SQLite does not share: its SQL forms, its value types and its LEFT function.
    static class Jet
    {
        // Translates the SQL outside its 'quoted' texts.
        internal static string translate(string sql)
        {
            string[] parts = Regex.Split(sql, @"('(?:[^']|'')*')");
            for (int i = 0; i < parts.Length; i += 2)
            {
                if (i == 0) parts[i] = Regex.Replace(parts[i], @"^\s*delete\s+(\w+\.)?\*\s+from\b", "DELETE FROM", RegexOptions.IgnoreCase);
                parts[i] = Regex.Replace(parts[i], @"\bleft\s*\(", "JETLEFT(", RegexOptions.IgnoreCase);
                parts[i] = Regex.Replace(parts[i], @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
                // Jet takes a keyword after "table." as a column name; SQLite wants it in brackets
                parts[i] = Regex.Replace(parts[i], @"\b([A-Za-z_]\w*)\.([A-Za-z_]\w*)\b", "$1.[$2]");
            }
            return string.Concat(parts);
        }

        internal static SqliteCommand command(SqliteConnection db, string sql, List<object> values)
        {
            SqliteCommand cmd = new SqliteCommand(sql, db);
            foreach (object value in values)
                cmd.Parameters.Add(new SqliteParameter { Value = toDb(value) });
            return cmd;
        }

        // A Single is stored as the number its text shows, so that SQL text built from it finds it again.
        internal static object toDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is float) return double.Parse(((float)value).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return value;
        }

        internal static Dictionary<string, string> columnTypes(SqliteConnection db, string table)
        {
            Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteCommand cmd = new SqliteCommand("PRAGMA table_info([" + table + "])", db))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string type = Convert.ToString(reader["type"]).ToUpperInvariant();
                    types[Convert.ToString(reader["name"])] = Convert.ToInt32(reader["pk"]) > 0 && type == "INTEGER" ? "COUNTER" : type;
                }
            }
            return types;
        }

        internal static string declaredType(SqliteDataReader reader, int i)
        {
            string name = reader.GetDataTypeName(i);
            return name == null ? null : name.ToUpperInvariant();
        }

        // Converts a value to the CLR type Jet gives a column of the declared type; a computed
        // column has none, and gives whole numbers as int and others as float.
        internal static object toClr(object value, string type)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (type ?? "")
            {
                case "FLOAT": return Convert.ToSingle(value, inv);
                case "DOUBLE": return Convert.ToDouble(value, inv);
                case "INT": case "INTEGER": case "COUNTER": return Convert.ToInt32(value, inv);
                case "SMALLINT": return Convert.ToInt16(value, inv);
                case "BIT": return Convert.ToBoolean(value, inv);
                case "DATETIME": return Convert.ToDateTime(value, inv);
                case "TEXT": return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (value is long) return (int)(long)value;
            if (value is double) return (float)(double)value;
            return value;
        }
    }

    [SqliteFunction(Name = "JETLEFT", Arguments = 2, FuncType = FunctionType.Scalar)]
    class JetFunctions : SqliteFunction
    {
        static bool registered;

        internal static void register()
        {
            if (registered) return;
            RegisterFunction(typeof(JetFunctions));
            registered = true;
        }

        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is DBNull) return DBNull.Value;
            string text = Convert.ToString(args[0], CultureInfo.InvariantCulture);
            int n = Convert.ToInt32(args[1]);
            return text.Length <= n ? text : text.Substring(0, n);
        }
    }
}
