// SQL Server stand-in (not SQL Server): listens on a TCP port of this machine, speaks the part of
// TDS 7.4 that Mono's System.Data.SqlClient uses, and hands each statement to PostgreSQL through
// Npgsql. Usage: SqlServerStandIn PORT "NPGSQL CONNECTION STRING"
using System.Net;
using System.Net.Sockets;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string postgres = args[1];
            // Accepts connections only on the loopback address, so unlike SQL Server it cannot be
            // reached from another machine.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on localhost," + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client, postgres).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection, with its own PostgreSQL connection.</summary>
    public class Session
    {
        readonly TcpClient client;
        readonly string postgres;
        TdsStream tds;
        NpgsqlConnection pg;
        string database;

        public Session(TcpClient client, string postgres)
        {
            this.client = client;
            this.postgres = postgres;
        }

        public void Run()
        {
            try
            {
                using (client)
                {
                    tds = new TdsStream(client.GetStream());
                    while (true)
                    {
                        var (type, payload) = tds.ReadMessage();
                        switch (type)
                        {
                            case 0x12: PreLogin(); break;
                            case 0x10: Login(payload); break;
                            case 0x01: Execute(new TdsReader(payload).BatchText(), new List<TdsValue>(), false); break;
                            case 0x03: Rpc(payload); break;
                            // An attention gets an immediate DONE reply. Statements run
                            // synchronously on this thread, so this message is read only after the
                            // batch has finished, and unlike SQL Server nothing in progress is
                            // cancelled.
                            case 0x06:
                                var attention = new TdsWriter();
                                attention.Done(0xFD, 0x20, 0);
                                tds.WriteMessage(0x04, attention.Buffer.ToArray());
                                break;
                        }
                    }
                }
            }
            catch (EndOfStreamException) { }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally { pg?.Dispose(); }
        }

        void PreLogin()
        {
            byte[] version = { 16, 0, 0, 0, 0, 0 };
            byte[][] data = { version, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[4], new byte[] { 0x00 } };
            var payload = new List<byte>();
            int offset = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                payload.AddRange(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)data[i].Length });
                offset += data[i].Length;
            }
            payload.Add(0xFF);
            foreach (var d in data) payload.AddRange(d);
            tds.WriteMessage(0x04, payload.ToArray());
        }

        void Login(byte[] payload)
        {
            // Only the database name is taken from the login. The user name and password are never
            // checked, whereas SQL Server authenticates them.
            database = TdsReader.LoginDatabase(payload);
            var w = new TdsWriter();
            string prefix = database.ToLowerInvariant() + "__";
            pg = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(postgres) { SearchPath = "\"" + prefix + "dbo\",public" }.ConnectionString);
            pg.Open();
            using (var check = new NpgsqlCommand("select count(*) from pg_namespace where left(nspname, length(@p)) = @p", pg))
            {
                check.Parameters.AddWithValue("p", prefix);
                if ((long)check.ExecuteScalar() == 0)
                {
                    w.Error(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                    w.Done(0xFD, TdsWriter.DoneError, 0);
                    tds.WriteMessage(0x04, w.Buffer.ToArray());
                    throw new EndOfStreamException();
                }
            }
            w.EnvChange(1, database, "master");
            w.CollationChange();
            w.LoginAck();
            w.EnvChange(4, "4096", "4096");
            w.Done(0xFD, 0, 0);
            tds.WriteMessage(0x04, w.Buffer.ToArray());
        }

        void Rpc(byte[] payload)
        {
            var (proc, parameters) = new TdsReader(payload).Rpc();
            // Only sp_executesql is run, whether it comes by name or as the numeric id that
            // TdsReader renders as #10. Any other procedure gets error 2812 even where SQL Server
            // would have it.
            if (proc != "#10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var w = new TdsWriter();
                w.Error(2812, "Could not find stored procedure '" + proc + "'.");
                w.Done(0xFE, TdsWriter.DoneError, 0);
                tds.WriteMessage(0x04, w.Buffer.ToArray());
                return;
            }
            // The second sp_executesql argument, the parameter declaration list, is skipped.
            // Parameter types come from the TDS values themselves rather than from those
            // declarations as in SQL Server.
            Execute((string)parameters[0].Value, parameters.Skip(2).ToList(), true);
        }

        /// <summary>Runs a batch statement by statement; the response holds a result or count for each.</summary>
        void Execute(string sql, List<TdsValue> parameters, bool rpc)
        {
            var variables = parameters.ToDictionary(p => "@" + p.Name);
            var w = new TdsWriter();
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            long lastDone = -1;
            try
            {
                foreach (var statement in TSql.Split(sql))
                {
                    if (statement.DeclareName != null)
                    {
                        Declare(statement, variables);
                        continue;
                    }
                    string text = TSql.ToPostgres(statement.Tokens, database);
                    if (text.Trim().Length == 0) continue;
                    using (var cmd = Command(text, statement.Tokens, variables))
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (lastDone >= 0) w.MarkMore(lastDone);
                        if (reader.FieldCount > 0)
                        {
                            var names = new string[reader.FieldCount];
                            var types = new Type[reader.FieldCount];
                            for (int i = 0; i < names.Length; i++)
                            {
                                names[i] = OriginalName(reader.GetName(i), statement.Tokens);
                                types[i] = reader.GetFieldType(i);
                            }
                            var rows = new List<object[]>();
                            while (reader.Read())
                            {
                                var row = new object[names.Length];
                                reader.GetValues(row);
                                rows.Add(row);
                            }
                            w.ResultSet(names, types, rows);
                            lastDone = w.Done(done, TdsWriter.DoneCount, rows.Count);
                        }
                        else
                        {
                            reader.Close();
                            lastDone = w.Done(done, TdsWriter.DoneCount, Math.Max(0, reader.RecordsAffected));
                        }
                    }
                }
                if (rpc)
                {
                    if (lastDone >= 0) w.MarkMore(lastDone);
                    w.ReturnStatus(0);
                    w.Done(0xFE, 0, 0);
                }
                else if (lastDone < 0)
                {
                    w.Done(0xFD, 0, 0);
                }
            }
            catch (Exception e)
            {
                if (lastDone >= 0) w.MarkMore(lastDone);
                // Every failure is reported as error 50000 with PostgreSQL's message text, not
                // with the number and text that SQL Server would give.
                w.Error(50000, e is PostgresException pe ? pe.MessageText : e.Message);
                w.Done(rpc ? (byte)0xFE : (byte)0xFD, TdsWriter.DoneError, 0);
            }
            tds.WriteMessage(0x04, w.Buffer.ToArray());
        }

        NpgsqlCommand Command(string text, List<Token> tokens, Dictionary<string, TdsValue> variables)
        {
            var cmd = new NpgsqlCommand(text, pg) { CommandTimeout = 0 };
            foreach (var name in tokens.Where(t => t.Kind == Kind.Variable).Select(t => t.Text).Distinct())
            {
                if (variables.TryGetValue(name, out var v))
                {
                    cmd.Parameters.Add(new NpgsqlParameter(name.Substring(1), v.Type) { Value = v.Value ?? DBNull.Value });
                }
            }
            return cmd;
        }

        /// <summary>declare @v type [= expr]: the value is worked out by PostgreSQL, cast to the type.</summary>
        void Declare(Statement statement, Dictionary<string, TdsValue> variables)
        {
            string type = TSql.ToPostgres(statement.DeclareType, database);
            var value = new TdsValue { Name = statement.DeclareName, Value = DBNull.Value, Type = PostgresType(type) };
            if (statement.Tokens.Any(t => t.Kind != Kind.Space && t.Kind != Kind.Comment))
            {
                string expr = TSql.ToPostgres(statement.Tokens, database);
                using (var cmd = Command("select cast((" + expr + ") as " + type + ")", statement.Tokens, variables))
                {
                    value.Value = cmd.ExecuteScalar() ?? DBNull.Value;
                }
            }
            variables[statement.DeclareName] = value;
        }

        static NpgsqlDbType PostgresType(string type)
        {
            string t = type.ToLowerInvariant();
            if (t.StartsWith("int")) return NpgsqlDbType.Integer;
            if (t.StartsWith("bigint")) return NpgsqlDbType.Bigint;
            if (t.StartsWith("smallint")) return NpgsqlDbType.Smallint;
            if (t.StartsWith("boolean")) return NpgsqlDbType.Boolean;
            if (t.StartsWith("float") || t.StartsWith("double")) return NpgsqlDbType.Double;
            if (t.StartsWith("real")) return NpgsqlDbType.Real;
            if (t.StartsWith("numeric") || t.StartsWith("decimal")) return NpgsqlDbType.Numeric;
            if (t.StartsWith("timestamp")) return NpgsqlDbType.Timestamp;
            if (t.StartsWith("date")) return NpgsqlDbType.Date;
            return NpgsqlDbType.Text;
        }

        /// <summary>PostgreSQL folds names to lower case; the client gets them as the SQL wrote them.</summary>
        static string OriginalName(string name, List<Token> tokens)
        {
            if (name == "?column?") return "";
            var word = tokens.FirstOrDefault(t => (t.Kind == Kind.Word || t.Kind == Kind.Quoted) && string.Equals(t.Text, name, StringComparison.OrdinalIgnoreCase));
            return word != null ? word.Text : name;
        }
    }
}
