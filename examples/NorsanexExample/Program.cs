/*
 * Runs an IPC server and its client in one process. Main stores the system temp path in the
 * toolkit config, starts the server, and sends two POST requests through a client opened on the
 * same service name. The server acknowledges only "TempFolder" and answers any other query with a
 * bad-format error. The finally block stops the server even if a request throws.
 */
using System;
using NORSANEX;
using NORSANEX.IPC;

namespace NorsanexExample
{
    /// <summary>
    /// Starts an IPC service, asks it for the toolkit's temp folder over a named pipe, then sends a
    /// request it does not know. Run: mono NorsanexExample.exe
    /// </summary>
    class Program
    {
        class ToolkitServer : IPCServer
        {
            public ToolkitServer(string serviceName) : base(serviceName) { }

            public override IPCResponse OnIPCRequest(IPCRequest request)
            {
                // The match is exact and case-sensitive, so the "Devices" query sent by Main takes
                // this error path.
                if (request.Query != "TempFolder")
                    return IPCResponse.ErrorResponse(IPCErrorCode.IPCRequestErrorBadFormat, "Unknown request: " + request.Query);
                Console.WriteLine("server: temp folder is " + Config.Instance.tempFolder());
                return IPCResponse.AckResponse();
            }

            public override void OnIPCServerError(IPCError error) { Console.WriteLine("server error: " + error); }
            /// <summary>
            /// No progress delegate is supplied for streamed uploads or downloads, here or in the
            /// client.
            /// </summary>
            public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response) { return null; }
            public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response) { return null; }
        }

        class ToolkitClient : IPCClient
        {
            /// <summary>
            /// The connection uses the service name the server was started with, so both names must
            /// stay equal.
            /// </summary>
            public ToolkitClient(string serviceName) : base(IPCClientConnection.CreateClientConnection(serviceName)) { }

            public override void OnIPCResponse(IPCRequest request, IPCResponse response) { }
            public override void OnIPCClientError(IPCRequest request, IPCError error) { Console.WriteLine("client error: " + error); }
            public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response) { return null; }
            public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response) { return null; }
        }

        static void Main(string[] args)
        {
            // This must run before the server handles "TempFolder", which reads the value back and
            // prints it.
            Config.Instance.tempFolder(System.IO.Path.GetTempPath());
            var server = new ToolkitServer("NorsanexExampleService");
            server.Start();
            try
            {
                var client = new ToolkitClient("NorsanexExampleService");
                foreach (var query in new[] { "TempFolder", "Devices" })
                {
                    IPCError error;
                    IPCResponse response = client.Request(IPCRequest.CreatePostRequest(query, null, out error));
                    Console.WriteLine("client: " + query + " -> " + (response == null ? "no response" : response.Status + (response.Error == null ? "" : " " + response.Error)));
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
