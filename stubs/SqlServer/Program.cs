// Stand-in for SQL Server for this project's tests and local runs: speaks part of TDS 7.4, hands each call to PostgreSQL.
// A stored-procedure call runs the PostgreSQL function of the same schema and name (see shared DESIGN.md, "Database");
// a plain SQL batch is passed through to PostgreSQL as it is.
// Env: SQLSTANDIN_PORT (default 1433), SQLSTANDIN_PG (default "Host=127.0.0.1;Port=5433;Username=postgres").
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlStandIn;

/// <summary>
/// Listens on the loopback address only, so clients on other hosts cannot reach it.
/// </summary>
static class Program
{
    public static string PgConnectionString = "";

    static void Main()
    {
        PgConnectionString = Environment.GetEnvironmentVariable("SQLSTANDIN_PG") is { Length: > 0 } pg ? pg : "Host=127.0.0.1;Port=5433;Username=postgres";
        int port = int.TryParse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT"), out var p) ? p : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            Task.Factory.StartNew(() => new Session(client).Run(), TaskCreationOptions.LongRunning);
        }
    }
}

/// <summary>One TDS connection, with its own PostgreSQL connection.</summary>
sealed class Session(TcpClient client)
{
    int packetSize = 4096;
    NpgsqlConnection pg;

    public void Run()
    {
        try
        {
            client.NoDelay = true;
            using var s = client.GetStream();
            while (true)
            {
                var (type, data) = Tds.ReadMessage(s);
                var w = new Wr();
                switch (type)
                {
                    case 0x12: PreLogin(w); break;
                    case 0x10: Login(w, data); break;
                    case 0x01: Batch(w, data); break;
                    case 0x03: Rpc(w, data); break;
                    case 0x06: w.Done(0xFD, 0x20, 0, 0); break; // attention: the request has already been answered
                    default: w.Error(50000, 16, $"TDS packet type {type} is not supported by the SQL Server stand-in"); w.Done(0xFD, 0x02, 0, 0); break;
                }
                Tds.Send(s, w, packetSize);
                if (type == 0x10 && pg == null) break; // login failed
            }
        }
        catch (Exception e) when (e is EndOfStreamException or IOException or SocketException) { }
        catch (Exception e) { Console.Error.WriteLine($"sqlstandin: {e}"); }
        finally { pg?.Dispose(); client.Dispose(); }
    }

    /// <summary>
    /// The reply always declares encryption not supported, so a client that insists on encryption
    /// cannot connect, unlike with SQL Server, which can encrypt the connection.
    /// </summary>
    static void PreLogin(Wr w)
    {
        // options VERSION, ENCRYPTION (2 = NOT_SUP), INSTOPT, MARS; each: token, offset, length (big-endian)
        byte[][] opts = [[16, 0, 0, 0, 0, 0], [2], [0], [0]];
        byte[] ids = [0, 1, 2, 4];
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++) { w.Bytes(ids[i], (byte)(off >> 8), (byte)off, 0, (byte)opts[i].Length); off += opts[i].Length; }
        w.U8(0xFF);
        foreach (var o in opts) w.Bytes(o);
    }

    void Login(Wr w, byte[] d)
    {
        // Only the packet size and the database name are read from the LOGIN7 record. The user
        // name and password are never checked, unlike on SQL Server. The PostgreSQL account always
        // comes from SQLSTANDIN_PG. An empty database name keeps that connection string's
        // database, and any other name is lowercased.
        int size = BitConverter.ToInt32(d, 8);
        string db = Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
        try
        {
            var csb = new NpgsqlConnectionStringBuilder(Program.PgConnectionString);
            if (db != "") csb.Database = db.ToLowerInvariant();
            pg = new NpgsqlConnection(csb.ConnectionString);
            pg.Open();
        }
        catch (Exception e)
        {
            pg?.Dispose(); pg = null;
            w.Error(4060, 11, $"Cannot open database \"{db}\" requested by the login: {Message(e)}");
            w.Done(0xFD, 0x02, 0, 0);
            return;
        }
        packetSize = size is >= 512 and <= 32767 ? size : 4096;
        w.LoginAck();
        w.EnvChange(1, db);
        w.EnvCollation();
        w.EnvChange(4, packetSize.ToString());
        w.Done(0xFD, 0, 0, 0);
    }

    static string Message(Exception e) => e is PostgresException pe ? pe.MessageText : e.Message;

    void EnsureOpen()
    {
        if (pg.FullState == System.Data.ConnectionState.Open) return;
        pg.Close(); pg.Open();
    }

    // T-SQL session options a client may send; PostgreSQL has no use for them.
    static readonly Regex TsqlSet = new(@"^\s*set\s+(nocount|ansi_\w+|arithabort|quoted_identifier|concat_null_yields_null|textsize|language|dateformat|datefirst|implicit_transactions|numeric_roundabort|xact_abort|lock_timeout|deadlock_priority|fmtonly|no_browsetable|rowcount|cursor_close_on_commit|statistics)\b", RegexOptions.IgnoreCase);

    void Batch(Wr w, byte[] d)
    {
        int start = BitConverter.ToInt32(d, 0); // skip ALL_HEADERS
        string sql = Encoding.Unicode.GetString(d, start, d.Length - start);
        // A batch whose text starts with one of these SET options is answered with a bare DONE and
        // changes nothing. SQL Server would apply the option to the session; SET NOCOUNT ON, for
        // one, would stop the row counts.
        if (TsqlSet.IsMatch(sql)) { w.Done(0xFD, 0, 0, 0); return; }
        long mark = w.M.Length;
        try { EnsureOpen(); Exec(w, sql, [], 0xFD); }
        catch (Exception e) { w.M.SetLength(mark); w.Error(50000, 16, Message(e)); w.Done(0xFD, 0x02, 0, 0); }
    }

    /// <summary>Runs SQL; each result set becomes COLMETADATA, ROWs and a DONE/DONEINPROC; then one closing DONE(INPROC) with the row count.</summary>
    void Exec(Wr w, string sql, object[] args, byte doneToken)
    {
        using var cmd = new NpgsqlCommand(sql, pg);
        foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a ?? DBNull.Value });
        using var rd = cmd.ExecuteReader();
        do { if (rd.FieldCount > 0) WriteResult(w, ReadResult(rd), doneToken); } while (rd.NextResult());
        int n = rd.RecordsAffected;
        w.Done(doneToken, n >= 0 ? 0x10 : 0, 0, Math.Max(n, 0));
    }

    sealed record Result(string[] Names, TypeInfo[] Types, List<object[]> Rows);

    static Result ReadResult(NpgsqlDataReader rd)
    {
        int n = rd.FieldCount;
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = rd.IsDBNull(i) ? null : FromPg(rd.GetValue(i));
            rows.Add(row);
        }
        var names = Enumerable.Range(0, n).Select(rd.GetName).ToArray();
        var types = Enumerable.Range(0, n).Select(i => Tds.ColumnType(rd.GetFieldType(i), rows.Select(r => r[i]))).ToArray();
        return new Result(names, types, rows);
    }

    static object FromPg(object v) => v switch
    {
        DateOnly d => d.ToDateTime(TimeOnly.MinValue),
        TimeOnly t => t.ToTimeSpan(),
        DateTime { Kind: DateTimeKind.Utc } d => DateTime.SpecifyKind(d.ToLocalTime(), DateTimeKind.Unspecified),
        DateTimeOffset o => o.LocalDateTime,
        _ => v,
    };

    static object ToPg(object v) => v switch
    {
        null => DBNull.Value,
        DateTimeOffset o => o.UtcDateTime,
        _ => v,
    };

    static void WriteResult(Wr w, Result r, byte doneToken)
    {
        w.ColMetadata(r.Names, r.Types);
        foreach (var row in r.Rows) w.Row(r.Types, row);
        w.Done(doneToken, 0x11, 0xC1, r.Rows.Count); // MORE | COUNT
    }

    void Rpc(Wr w, byte[] d)
    {
        var r = new Rd(d, BitConverter.ToInt32(d, 0)); // skip ALL_HEADERS
        while (r.More)
        {
            int len = r.U16();
            // A call by procedure id is understood only for id 10, sp_executesql. SQL Server also
            // serves other ids, such as those of sp_prepare or sp_execute, which here are looked
            // up as a function named sp_unknown.
            string name = len == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "sp_unknown") : r.Chars(len);
            r.U16(); // option flags
            long mark = w.M.Length;
            List<Param> ps = [];
            try
            {
                while (r.More && r.D[r.P] is not (0xFF or 0xFE))
                {
                    var p = new Param { Ordinal = ps.Count, Name = r.BVarChar(), Status = r.U8() };
                    p.Type = Tds.ReadTypeInfo(r);
                    p.Value = Tds.ReadValue(r, p.Type);
                    ps.Add(p);
                }
            }
            catch (Exception e) // cannot find the end of this call: answer for the whole request
            {
                w.Error(50000, 16, Message(e), name); w.Done(0xFE, 0x02, 0xE0, 0);
                return;
            }
            bool more = r.More; if (more) r.P++; // batch separator: another RPC follows
            try
            {
                EnsureOpen();
                var outputs = name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) ? ExecuteSql(w, ps) : CallFunction(w, name, ps);
                // The return status is always 0, whereas SQL Server sends the value of the
                // procedure's RETURN statement.
                w.U8(0x79); w.I32(0); // RETURNSTATUS
                foreach (var (p, v) in outputs) w.ReturnValue(p, v);
                w.Done(0xFE, more ? 0x01 : 0, 0xE0, 0);
            }
            catch (Exception e)
            {
                w.M.SetLength(mark);
                // Every failure of a call, including a procedure that cannot be found or a missing
                // parameter, is sent as error 50000, severity 16. SQL Server uses its own numbers
                // for these, such as 2812 for a stored procedure that is not found.
                w.Error(50000, 16, Message(e), name);
                w.Done(0xFE, 0x02 | (more ? 0x01 : 0), 0xE0, 0);
            }
        }
    }

    /// <summary>sp_executesql: @stmt, @params, then the named values; @name in the text becomes $n.</summary>
    List<(Param, object)> ExecuteSql(Wr w, List<Param> ps)
    {
        // The @params declaration in ps[1] is skipped. The values therefore reach PostgreSQL with
        // the types Npgsql infers from their .NET values, not with the SQL types the client
        // declared, as they would on SQL Server.
        var values = ps.Skip(2).ToList();
        string sql = Regex.Replace(Tds.ToText(ps[0].Value), @"(?<![@\w])@(\w+)", m =>
        {
            int i = values.FindIndex(p => p.Name.TrimStart('@').Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
            return i < 0 ? m.Value : "$" + (i + 1);
        });
        Exec(w, sql, values.Select(p => ToPg(p.Value)).ToArray(), 0xFF);
        return [];
    }

    static string Quote(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";

    const string LookupSql = @"
select n.nspname, p.proname, p.prorettype::regtype::text,
       coalesce(p.proargnames, array[]::text[]), coalesce(p.proargmodes::text[], array[]::text[]),
       array(select format_type(t, null) from unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) with ordinality u(t, i) order by i),
       p.pronargdefaults
from pg_proc p join pg_namespace n on n.oid = p.pronamespace
where lower(n.nspname) = lower($1) and lower(p.proname) = lower($2) and p.prokind = 'f'
order by p.oid limit 1";

    /// <summary>Calls the function named like the procedure; returns the output parameters' values.</summary>
    List<(Param, object)> CallFunction(Wr w, string procName, List<Param> ps)
    {
        var parts = procName.Split('.').Select(x => x.Trim().Trim('[', ']', '"')).ToArray();
        string schema = parts.Length > 1 && parts[^2] != "" ? parts[^2] : "dbo", fn = parts[^1];

        string nsp, proname, rettype; string[] names, modes, types; int nDefaults;
        using (var look = new NpgsqlCommand(LookupSql, pg) { Parameters = { new NpgsqlParameter { Value = schema }, new NpgsqlParameter { Value = fn } } })
        using (var rd = look.ExecuteReader())
        {
            if (!rd.Read()) throw new Exception($"Could not find stored procedure '{procName}'.");
            (nsp, proname, rettype) = (rd.GetString(0), rd.GetString(1), rd.GetString(2));
            (names, modes, types, nDefaults) = (rd.GetFieldValue<string[]>(3), rd.GetFieldValue<string[]>(4), rd.GetFieldValue<string[]>(5), rd.GetInt16(6));
        }

        static bool Matches(Param p, string arg)
        {
            string n = p.Name.TrimStart('@');
            return arg.Equals("p_" + n, StringComparison.OrdinalIgnoreCase) || arg.Equals(n, StringComparison.OrdinalIgnoreCase);
        }
        string Mode(int k) => modes.Length == 0 ? "i" : modes[k];
        int nIn = Enumerable.Range(0, types.Length).Count(k => Mode(k) is "i" or "b" or "v"), inIndex = 0;
        var argSql = new List<string>(); var args = new List<object>(); var outs = new List<(Param P, string Arg)>();
        for (int k = 0; k < types.Length; k++)
        {
            string mode = Mode(k), arg = k < names.Length ? names[k] : "";
            if (mode == "t") continue;
            var p = arg == "" ? null : ps.FirstOrDefault(x => Matches(x, arg));
            if (mode is "o" or "b" && p is { IsOutput: true }) outs.Add((p, arg));
            if (mode == "o") continue;
            bool hasDefault = inIndex++ >= nIn - nDefaults;
            if (p == null || p.IsDefault)
            {
                if (hasDefault) continue;
                throw new Exception($"Procedure or function '{procName}' expects parameter '@{Regex.Replace(arg, "^p_", "")}', which was not supplied.");
            }
            args.Add(ToPg(p.Value));
            string type = types[k] switch { "character" => "bpchar", "character[]" => "bpchar[]", var t => t }; // "character" would cast to char(1)
            argSql.Add($"{Quote(arg)} => ${args.Count}::{type}");
        }
        string sql = $"select * from {Quote(nsp)}.{Quote(proname)}({string.Join(", ", argSql)})";
        using var cmd = new NpgsqlCommand(sql, pg);
        foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a });

        if (rettype == "refcursor") // one result set per cursor, in order; cursors live only inside the transaction
        {
            using var tx = pg.BeginTransaction();
            var cursors = new List<string>();
            using (var rd = cmd.ExecuteReader()) while (rd.Read()) if (!rd.IsDBNull(0)) cursors.Add(rd.GetString(0));
            foreach (var c in cursors)
            {
                using var fetch = new NpgsqlCommand($"fetch all from {Quote(c)}", pg, tx);
                using var rd = fetch.ExecuteReader();
                WriteResult(w, ReadResult(rd), 0xFF);
            }
            tx.Commit();
            return [];
        }

        Result res;
        using (var rd = cmd.ExecuteReader()) res = ReadResult(rd);
        if (rettype == "void") return [];
        // a function's OUT arguments come back as its row; those asked for as output parameters are not a result set
        bool onlyOuts = outs.Count > 0 && res.Names.All(c => outs.Any(o => o.Arg.Equals(c, StringComparison.OrdinalIgnoreCase)));
        if (!onlyOuts) WriteResult(w, res, 0xFF);
        return outs.Select(o =>
        {
            int i = Array.FindIndex(res.Names, c => c.Equals(o.Arg, StringComparison.OrdinalIgnoreCase));
            return (o.P, i >= 0 && res.Rows.Count > 0 ? res.Rows[0][i] : null);
        }).ToList();
    }
}
