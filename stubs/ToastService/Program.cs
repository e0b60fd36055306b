// Stand-in for the add-in's notification service (ZMToastService), a separate program that is
// not here: it serves the named pipe ZMToastService and prints every toast and loading command it
// receives, one message per connection. It ends by itself after 30 seconds without a message.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;

static class Program
{
    static void Main()
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        var server = Listen();
        while (server.WaitForConnectionAsync().Wait(TimeSpan.FromSeconds(30)))
        {
            // The next instance listens before this one closes, so no client is dropped between them.
            var next = Listen();
            using (server)
            {
                string message = new StreamReader(server, Encoding.UTF8).ReadToEnd();
                if (message.Length > 0) Console.WriteLine("[ZMToastService] " + message);
            }
            server = next;
        }
    }

    static NamedPipeServerStream Listen() =>
        new NamedPipeServerStream("ZMToastService", PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
}
