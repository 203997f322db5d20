// Stand-in for the outside DNI look-up worker, for this project's tests and local runs. The service
// (brCliente.ObtenerCliente) puts a DNI it does not know on the storage queue "dni" (Base64 of its UTF-8
// text) and polls the blob fe/DNI/{first four digits}.json of the container quarebexdoc. This program takes
// each DNI off the queue, looks its name up in a small registry file (lines "DNI|Name", written by a test
// or a user; argument 1, default /tmp/quarebex/dni/registro.txt) and adds {"DNI","Nombre"} to that blob.
// An unknown DNI gets no answer.
using Azure.Storage.Blobs;
using Azure.Storage.Queues;
using System.Text;
using System.Text.Json;

string conexion = Environment.GetEnvironmentVariable("QUAREBEX_STORAGE") ?? "UseDevelopmentStorage=true";
string registro = args.Length > 0 ? args[0] : "/tmp/quarebex/dni/registro.txt";
var cola = new QueueClient(conexion, "dni");
var contenedor = new BlobServiceClient(conexion).GetBlobContainerClient("quarebexdoc");
while (true)
{
    try
    {
        cola.CreateIfNotExists();
        var mensajes = cola.ReceiveMessages(32).Value;
        if (mensajes.Length == 0) { Thread.Sleep(300); continue; }
        foreach (var m in mensajes)
        {
            string dni = Encoding.UTF8.GetString(Convert.FromBase64String(m.MessageText)).Trim();
            string nombre = File.Exists(registro)
                ? File.ReadLines(registro).Select(l => l.Split('|', 2)).Where(p => p.Length == 2 && p[0].Trim() == dni).Select(p => p[1].Trim()).LastOrDefault()
                : null;
            if (nombre != null && dni.Length >= 4)
            {
                contenedor.CreateIfNotExists();
                var blob = contenedor.GetBlobClient($"fe/DNI/{dni[..4]}.json");
                var lista = blob.Exists() ? JsonSerializer.Deserialize<List<Dni>>(blob.DownloadContent().Value.Content.ToString()) ?? [] : [];
                lista.RemoveAll(x => x.DNI == dni);
                lista.Add(new Dni(dni, nombre));
                blob.Upload(BinaryData.FromString(JsonSerializer.Serialize(lista)), overwrite: true);
            }
            cola.DeleteMessage(m.MessageId, m.PopReceipt);
        }
    }
    catch (Exception ex)
    {
        Console.Error.WriteLine(DateTime.Now + " " + ex.Message);
        Thread.Sleep(1000);
    }
}

record Dni(string DNI, string Nombre);
