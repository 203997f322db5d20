// Stand-in for the outside HTTP services the code calls, for this project's tests and local runs (127.0.0.1:8091).
// - Mail API: POST /Email/Enviar/{asunto}/{remitente}/{nombre}/{tag} keeps each message as a JSON file in the mail folder.
// - Mail provider's statistics: GET /v3/smtp/statistics/events and /v3/smtp/statistics/reports, computed from the kept
//   messages (each recipient gives a "requests" event, then "delivered", or "invalid" for a malformed address).
// - Bank regulator's exchange rates: the USD XML file and the average-rates HTML page, published from the rates file, one
//   line per rate "yyyy-MM-dd;CURRENCY;compra;venta"; the latest date in the file is the one published (last line wins).
// Env: HTTPSTANDIN_PORT (8091), HTTPSTANDIN_MAIL (/tmp/quarebex/mail), HTTPSTANDIN_TIPOCAMBIO (/tmp/quarebex/tipocambio.txt).
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace HttpStandIn;

static class Program
{
    static readonly CultureInfo CI = CultureInfo.InvariantCulture;
    static string Correos, TiposCambio;

    static void Main()
    {
        Correos = Env("HTTPSTANDIN_MAIL", "/tmp/quarebex/mail");
        TiposCambio = Env("HTTPSTANDIN_TIPOCAMBIO", "/tmp/quarebex/tipocambio.txt");
        Directory.CreateDirectory(Correos);
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{Env("HTTPSTANDIN_PORT", "8091")}/");
        listener.Start();
        while (true)
        {
            var ctx = listener.GetContext();
            Task.Run(() => Responder(ctx));
        }
    }

    static string Env(string name, string def) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : def;

    static void Responder(HttpListenerContext ctx)
    {
        int status = 200;
        string tipo = "application/json", cuerpo;
        try
        {
            string[] url = ctx.Request.RawUrl.Split('?', 2);
            string[] p = url[0].Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var q = HttpUtility.ParseQueryString(url.Length > 1 ? url[1] : "");
            string ruta = string.Join("/", p), metodo = ctx.Request.HttpMethod;
            if (metodo == "POST" && p.Length == 6 && p[0] == "Email" && p[1] == "Enviar")
                cuerpo = Guardar(p, new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
            else if (metodo == "GET" && ruta == "v3/smtp/statistics/events")
                cuerpo = ListarEventos(q);
            else if (metodo == "GET" && ruta == "v3/smtp/statistics/reports")
                cuerpo = ListarReportes(q);
            else if (metodo == "GET" && ruta == "app/xmltipocambio/TC_TI_Portal_xml.xml")
                (tipo, cuerpo) = ("text/xml; charset=utf-8", TipoCambioXml());
            else if (metodo == "GET" && ruta == "app/pp/SISTIP_PORTAL/Paginas/Publicacion/TipoCambioPromedio.aspx")
                (tipo, cuerpo) = ("text/html; charset=utf-8", TipoCambioHtml());
            else
                (status, cuerpo) = (404, "{\"message\":\"not found\"}");
        }
        catch (Exception ex)
        {
            (status, cuerpo) = (400, new JsonObject { ["message"] = ex.Message }.ToJsonString());
        }
        if (cuerpo == null) (status, tipo, cuerpo) = (404, "application/json", "{\"message\":\"nothing published\"}");
        byte[] bytes = Encoding.UTF8.GetBytes(cuerpo);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = tipo;
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    // Mail API: the message body is the sender's JSON (html, Destinatarios[{nombre, email}], ...), kept whole.
    static string Guardar(string[] p, string cuerpo)
    {
        string id = $"<{Guid.NewGuid():N}@127.0.0.1>";
        var correo = new JsonObject
        {
            ["messageId"] = id,
            ["date"] = DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CI),
            ["subject"] = p[2], ["from"] = p[3], ["fromName"] = p[4], ["tag"] = p[5],
            ["mensaje"] = JsonNode.Parse(cuerpo)
        };
        string archivo = Path.Combine(Correos, DateTime.Now.ToString("yyyyMMddHHmmssfff", CI) + "-" + Guid.NewGuid().ToString("N")[..8]);
        File.WriteAllText(archivo + ".tmp", correo.ToJsonString());
        File.Move(archivo + ".tmp", archivo + ".json");
        return new JsonObject { ["messageId"] = id }.ToJsonString();
    }

    record Evento(string Email, string Date, string Subject, string MessageId, string Tipo, string Tag, string From);

    static IEnumerable<Evento> Eventos()
    {
        foreach (string f in Directory.GetFiles(Correos, "*.json"))
        {
            var c = JsonNode.Parse(File.ReadAllText(f));
            foreach (var d in c["mensaje"]?["Destinatarios"]?.AsArray() ?? new JsonArray())
            {
                string email = (string)d?["email"] ?? "";
                // Unlike a real mail service, which reports delivery only after the receiving
                // server accepts a message and may also report bounces, opens or clicks, this stub
                // counts every well-formed address as delivered as soon as the message is kept.
                foreach (string tipo in new[] { "requests", MailAddress.TryCreate(email, out _) ? "delivered" : "invalid" })
                    yield return new Evento(email, (string)c["date"], (string)c["subject"], (string)c["messageId"], tipo, (string)c["tag"], (string)c["from"]);
            }
        }
    }

    static int Entero(string valor, int def) => string.IsNullOrEmpty(valor) ? def : int.Parse(valor, CI);

    // Events, newest first, filtered by startDate/endDate (yyyy-MM-dd), event and tags; paged by offset and limit.
    static string ListarEventos(NameValueCollection q)
    {
        var lista = Eventos().Where(e => string.CompareOrdinal(e.Date[..10], q["startDate"] ?? "") >= 0
                && string.CompareOrdinal(e.Date[..10], q["endDate"] ?? "9999") <= 0
                && (string.IsNullOrEmpty(q["event"]) || e.Tipo == q["event"])
                && (string.IsNullOrEmpty(q["tags"]) || q["tags"].Split(',').Contains(e.Tag)))
            .OrderByDescending(e => e.Date).Skip(Entero(q["offset"], 0)).Take(Entero(q["limit"], 2500));
        var events = new JsonArray();
        foreach (var e in lista)
            events.Add(new JsonObject
            {
                ["email"] = e.Email, ["date"] = e.Date, ["subject"] = e.Subject, ["messageId"] = e.MessageId,
                ["event"] = e.Tipo, ["reason"] = e.Tipo == "invalid" ? "invalid email address" : null, ["tag"] = e.Tag, ["from"] = e.From
            });
        return new JsonObject { ["events"] = events }.ToJsonString();
    }

    static readonly string[] Contadores = { "requests", "delivered", "hardBounces", "softBounces", "clicks", "uniqueClicks", "opens", "uniqueOpens", "spamReports", "blocked", "invalid", "unsubscribed" };

    // One report a day from endDate back to startDate (at most limit), each counter = that day's events of that name for the tag.
    static string ListarReportes(NameValueCollection q)
    {
        DateTime inicio = DateTime.ParseExact(q["startDate"], "yyyy-MM-dd", CI), fin = DateTime.ParseExact(q["endDate"], "yyyy-MM-dd", CI);
        var eventos = Eventos().Where(e => string.IsNullOrEmpty(q["tag"]) || e.Tag == q["tag"]).ToList();
        var reports = new JsonArray();
        for (var dia = fin; dia >= inicio && reports.Count < Entero(q["limit"], 10); dia = dia.AddDays(-1))
        {
            string d = dia.ToString("yyyy-MM-dd", CI);
            var reporte = new JsonObject { ["date"] = d };
            foreach (string c in Contadores)
                reporte[c] = eventos.Count(e => e.Date[..10] == d && e.Tipo == c);
            reports.Add(reporte);
        }
        return new JsonObject { ["reports"] = reports }.ToJsonString();
    }

    // Rates of the latest date in the rates file, one per currency (the last line written wins).
    static List<string[]> Publicadas(string moneda = null)
    {
        var tasas = (File.Exists(TiposCambio) ? File.ReadAllLines(TiposCambio) : Array.Empty<string>())
            .Select(l => l.Split(';').Select(c => c.Trim()).ToArray())
            .Where(c => c.Length == 4 && (moneda == null || c[1] == moneda)).ToList();
        string ultima = tasas.Select(c => c[0]).DefaultIfEmpty().Max(StringComparer.Ordinal);
        return tasas.Where(c => c[0] == ultima).GroupBy(c => c[1]).Select(g => g.Last()).ToList();
    }

    static string Dia(string fecha) => DateTime.ParseExact(fecha, "yyyy-MM-dd", CI).ToString("dd/MM/yyyy", CI);

    static string TipoCambioXml()
    {
        var usd = Publicadas("USD").FirstOrDefault();
        if (usd == null) return null;
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<tipocambio><moneda>USD</moneda>"
            + $"<fecha>{Dia(usd[0])}</fecha><compra>{usd[2]}</compra><venta>{usd[3]}</venta></tipocambio>";
    }

    static string TipoCambioHtml()
    {
        var tasas = Publicadas();
        if (tasas.Count == 0) return null;
        var html = new StringBuilder("<html><body>\n");
        html.Append($"<span id=\"ctl00_cphContent_lblFecha\">Tipo de Cambio al {Dia(tasas[0][0])}</span>\n");
        html.Append("<table id=\"ctl00_cphContent_rgTipoCambio_ctl00\">\n<tr><th>Moneda</th><th>Compra</th><th>Venta</th></tr>\n");
        foreach (var t in tasas)
        {
            string nombre = t[1] switch { "USD" => "D&#243;lar de N.A.", "EUR" => "Euro", _ => t[1] };
            html.Append($"<tr><td class=\"APLI_fila3\">{nombre}</td><td class=\"APLI_fila2\">{t[2]}</td><td class=\"APLI_fila2\">{t[3]}</td></tr>\n");
        }
        return html.Append("</table>\n</body></html>\n").ToString();
    }
}
