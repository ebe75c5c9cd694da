/*
 * Checks the agent's IPC endpoints from both sides. The first theory starts the real
 * AgentServiceServer and sends it requests through a minimal Client, reading the answer from the
 * synchronous Request call. The other tests swap roles: a RecordingServer listens under the
 * service name that the agent's client classes connect to, queues each incoming request and
 * acknowledges it. The test then pulls those requests in arrival order with Next and compares
 * type, query and payload. Every test stops its server in a finally block, so the server is
 * stopped even when an assertion fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using CydaTraAgent.Services;
using NORSANEX;
using NORSANEX.IPC;
using Xunit;

namespace Tests.Agent.Services
{
	public class AgentServicesTests
	{
		/// <summary>
		/// Every callback is empty and no stream progress handler is offered, so the answer can
		/// only be read from the value Request returns.
		/// </summary>
		class Client : IPCClient
		{
			public Client(string serviceName) : base(IPCClientConnection.CreateClientConnection(serviceName)) { }
			public override void OnIPCClientError(IPCRequest request, IPCError error) { }
			public override void OnIPCResponse(IPCRequest request, IPCResponse response) { }
			public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response) { return null; }
			public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response) { return null; }
		}

		// Stands for the main app's service (or the mounting service): records each request and acknowledges it.
		class RecordingServer : IPCServer
		{
			/// <summary>
			/// Filled by OnIPCRequest and drained by Next; the default BlockingCollection is backed
			/// by a queue, so requests come out in the order they arrived.
			/// </summary>
			public readonly BlockingCollection<IPCRequest> Requests = new BlockingCollection<IPCRequest>();
			public RecordingServer(string serviceName) : base(serviceName) { }
			public override void OnIPCServerError(IPCError error) { }
			public override IPCResponse OnIPCRequest(IPCRequest request) { Requests.Add(request); return IPCResponse.AckResponse(); }
			public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response) { return null; }
			public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response) { return null; }

			/// <summary>
			/// Waits up to 10 seconds for the next recorded request and fails with a message if
			/// none comes, so a client that never connects fails the test instead of hanging it.
			/// </summary>
			public IPCRequest Next()
			{
				IPCRequest request;
				Assert.True(Requests.TryTake(out request, 10000), "no request reached the server");
				return request;
			}
		}

		/// <summary>
		/// Only Post requests get a body, a minimal XML root; the error output of Create is not
		/// checked.
		/// </summary>
		static IPCRequest _Request(IPCRequestType type, string query)
		{
			IPCError error;
			return IPCRequest.Create(type, query, type == IPCRequestType.Post ? "<Root/>" : null, out error);
		}

		// The known queries need the running App (its handlers load the WPF App type): not sent here.
		[Theory]
		[InlineData(IPCRequestType.Header, "cydaTraDidStart")]
		[InlineData(IPCRequestType.Get, "shutdown")]
		[InlineData(IPCRequestType.Post, "Shutdown")]
		public void AgentServiceServerAnswersUnknownRequestsWithBadFormat(IPCRequestType type, string query)
		{
			AgentServiceServer server = new AgentServiceServer();
			server.Start();
			try
			{
				// The client connects to "CydaTraAgentService", so the server started above must
				// listen under that name for any response to come back.
				IPCResponse response = new Client("CydaTraAgentService").Request(_Request(type, query));

				Assert.NotNull(response);
				// The server must answer rather than drop the connection: a non-null response with
				// status ERR and error code BadFormat.
				Assert.Equal(IPCResponseStatus.ERR, response.Status);
				Assert.Equal(IPCErrorCode.IPCRequestErrorBadFormat, response.Error.Code);
			}
			finally
			{
				server.Stop();
			}
		}

		[Theory]
		[InlineData("Stop")]
		[InlineData("Pause")]
		[InlineData("Resume")]
		public void CydaTraServiceClientSendsTheOperationUUID(string verb)
		{
			RecordingServer server = new RecordingServer("CydaTraService");
			server.Start();
			try
			{
				// The UUID differs per verb, so each case can confirm that its own operation
				// reached the server.
				Operation operation = new Operation { UUID = "4C1F2E3A-" + verb };
				BlockingCollection<IPCRequestStateStatus> states = new BlockingCollection<IPCRequestStateStatus>();
				Action<IPCRequestState> handler = state => states.Add(state.State);
				CydaTraServiceClient client = new CydaTraServiceClient();

				// Picks SendOperationStopRequest, SendOperationPauseRequest or
				// SendOperationResumeRequest by name through reflection, so one theory covers all
				// three; each must take the operation and then the state callback.
				typeof(CydaTraServiceClient).GetMethod("SendOperation" + verb + "Request").Invoke(client, new object[] { operation, handler });

				IPCRequest request = server.Next();
				// Each verb becomes a Post whose query is "Operation" plus the verb and whose data
				// is only the UUID string, e.g. "OperationPause" with "4C1F2E3A-Pause".
				Assert.Equal(IPCRequestType.Post, request.Type);
				Assert.Equal("Operation" + verb, request.Query);
				Assert.Equal(operation.UUID, request.Data);
				// States arrive asynchronously; the loop drains them, waiting up to 10 seconds for
				// each, until RequestAccepted shows up, and fails if the client stops reporting
				// before then.
				IPCRequestStateStatus last;
				do
					Assert.True(states.TryTake(out last, 10000));
				while (last != IPCRequestStateStatus.RequestAccepted);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void MountingServiceClientSendsDriveLetterAndIconPath()
		{
			// Listens under the mounting service's name, so MountingServiceClient connects here
			// instead of to the real service.
			RecordingServer server = new RecordingServer("CydaTraAgentMountingService");
			server.Start();
			try
			{
				MountingServiceClient client = new MountingServiceClient();

				// Each call is followed by Next, so the two requests are taken one at a time and
				// in order.
				client.MountingRequest("E", "/icons/device.ico");
				IPCRequest mounting = server.Next();
				client.UnmountingRequest("E");
				IPCRequest unmounting = server.Next();

				Assert.Equal("Mounting", mounting.Query);
				// The payload arrives as a StringDictionary; the mounting request carries both the
				// drive letter and the icon path.
				StringDictionary data = (StringDictionary) mounting.Data;
				Assert.Equal("E", data["DriveLetter"]);
				Assert.Equal("/icons/device.ico", data["IconPath"]);
				Assert.Equal("Unmounting", unmounting.Query);
				data = (StringDictionary) unmounting.Data;
				Assert.Equal("E", data["DriveLetter"]);
				// Unmounting sends only the drive letter: the IconPath key is absent, not just
				// empty.
				Assert.False(data.ContainsKey("IconPath"));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
