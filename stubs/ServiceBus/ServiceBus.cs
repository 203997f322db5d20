// Stand-in for the Service Bus client of the package WindowsAzure.ServiceBus, which no registry
// serves. Only the members the code calls. The connection string names a local folder; each sent
// message is kept there as one file under a folder named by the queue, where it can be read back.
using System;
using System.IO;

namespace Microsoft.ServiceBus.Messaging
{
    public class BrokeredMessage
    {
        internal readonly Stream Body;

        public BrokeredMessage(Stream messageBodyStream)
        {
            Body = messageBodyStream;
        }
    }

    public class QueueClient
    {
        private readonly string folder;

        private QueueClient(string folder)
        {
            this.folder = folder;
        }

        public static QueueClient CreateFromConnectionString(string connectionString, string path)
        {
            return new QueueClient(Path.Combine(connectionString, path));
        }

        public void Send(BrokeredMessage message)
        {
            Directory.CreateDirectory(folder);
            using (FileStream file = File.Create(Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".msg")))
            {
                message.Body.CopyTo(file);
            }
        }

        public void Close()
        {
        }
    }
}
