/*
 * Runs a real IPCServer and IPCClient pair over a uniquely named service and checks the
 * asynchronous request flow. The Server records the last request and collects errors; it throws
 * for "Throw", acknowledges "Ack" and answers any other query with BadFormat. The Client keeps the
 * last error and response from its callbacks. SendAsync collects reported states until the first
 * one past Connecting and RequestSent, then returns them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NORSANEX.IPC;
using Xunit;

namespace Tests.Norsanex.Managed
{
    public class IPCTests
    {
        class Server : IPCServer
        {
            public IPCRequest LastRequest;
            /// <summary>
            /// Locked because OnIPCServerError may be called from a server thread.
            /// </summary>
            public List<IPCError> Errors = new List<IPCError>();
            public Server(string name) : base(name) { }
            public override void OnIPCServerError(IPCError error) { lock (Errors) Errors.Add(error); }
            public override IPCResponse OnIPCRequest(IPCRequest request)
            {
                // Recorded before the query is examined, so a throwing request is still visible to
                // the test.
                LastRequest = request;
                if (request.Query == "Throw")
                    throw new InvalidOperationException("boom");
                return request.Query == "Ack" ? IPCResponse.AckResponse()
                    : IPCResponse.ErrorResponse(IPCErrorCode.IPCRequestErrorBadFormat, "Unknown request: " + request);
            }
            public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response) { return null; }
            public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response) { return null; }
        }

        class Client : IPCClient
        {
            public IPCError LastError;
            public IPCResponse LastResponse;
            public Client(string name) : base(IPCClientConnection.CreateClientConnection(name)) { }
            public override void OnIPCClientError(IPCRequest request, IPCError error) { LastError = error; }
            public override void OnIPCResponse(IPCRequest request, IPCResponse response) { LastResponse = response; }
            public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response) { return null; }
            public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response) { return null; }
        }

        /// <summary>
        /// A fresh name per call, so each test talks only to its own server.
        /// </summary>
        static string UniqueName() { return "nxmanaged-test-" + Guid.NewGuid().ToString("N"); }

        /// <summary>
        /// The callback appends states, and the list is returned only after done is set; the wait
        /// fails the test after 10 seconds.
        /// </summary>
        static List<IPCRequestStateStatus> SendAsync(Client client, IPCRequest request)
        {
            var states = new List<IPCRequestStateStatus>();
            var done = new ManualResetEventSlim();
            client.AsyncRequest(request, state =>
            {
                states.Add(state.State);
                // Connecting and RequestSent are intermediate; any other state ends the exchange,
                // whether it is an answer or a connection failure.
                if (state.State != IPCRequestStateStatus.Connecting && state.State != IPCRequestStateStatus.RequestSent)
                    done.Set();
            });
            Assert.True(done.Wait(10000));
            return states;
        }

        /// <summary>
        /// An exception in OnIPCRequest still reaches the client as an ERR response with
        /// GeneralErrorException and is reported once through OnIPCServerError; a BadFormat answer
        /// returned normally reports no server error.
        /// </summary>
        [Theory]
        [InlineData("Ack", IPCRequestStateStatus.RequestAccepted, IPCResponseStatus.ACK, IPCErrorCode.IPCErrorSuccess)]
        [InlineData("Other", IPCRequestStateStatus.ErrorResponse, IPCResponseStatus.ERR, IPCErrorCode.IPCRequestErrorBadFormat)]
        [InlineData("Throw", IPCRequestStateStatus.ErrorResponse, IPCResponseStatus.ERR, IPCErrorCode.IPCGeneralErrorException)]
        public void AsyncRequestReportsTheServersAnswer(string query, IPCRequestStateStatus finalState, IPCResponseStatus status, IPCErrorCode code)
        {
            string name = UniqueName();
            var server = new Server(name);
            server.Start();
            try
            {
                var client = new Client(name);
                IPCError error;
                var states = SendAsync(client, IPCRequest.Create(IPCRequestType.Get, query, null, out error));

                Assert.Equal(new List<IPCRequestStateStatus> { IPCRequestStateStatus.Connecting, IPCRequestStateStatus.RequestSent, finalState }, states);
                Assert.Equal(status, client.LastResponse.Status);
                // ACK responses carry no Error, so a null Error is compared as IPCErrorSuccess.
                Assert.Equal(code, client.LastResponse.Error == null ? IPCErrorCode.IPCErrorSuccess : client.LastResponse.Error.Code);
                Assert.Equal(IPCRequestType.Get, server.LastRequest.Type);
                Assert.Equal(query == "Throw" ? 1 : 0, server.Errors.Count);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ClientWithoutServerGetsConnectionFailed()
        {
            var client = new Client(UniqueName());
            IPCError error;
            // No server listens on the new name: the states stop at ConnectionFailed, the error
            // callback gets ServerUnreachable, and no response callback runs.
            var states = SendAsync(client, IPCRequest.CreatePostRequest("OperationStop", "uuid", out error));

            Assert.Equal(new List<IPCRequestStateStatus> { IPCRequestStateStatus.Connecting, IPCRequestStateStatus.ConnectionFailed }, states);
            Assert.Equal(IPCErrorCode.IPCClientConnectionErrorServerUnreachable, client.LastError.Code);
            Assert.Null(client.LastResponse);
        }

        [Fact]
        public void PostRequestRefusesDataThePipeCannotCarry()
        {
            IPCError error;
            // A Dictionary<string, string> body is refused at creation: CreatePostRequest returns
            // null and sets DataNotSerializable, while the mounting client's StringDictionary data
            // does get through.
            Assert.Null(IPCRequest.CreatePostRequest("Mounting", new Dictionary<string, string>(), out error));
            Assert.Equal(IPCErrorCode.IPCPacketErrorDataNotSerializable, error.Code);
        }
    }
}
