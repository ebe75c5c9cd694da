/*
 * Answers IPC requests on the service endpoint by routing first on request type and then on the
 * exact query string to one handler each. GET queries react to the main app starting or about to
 * shut down and can shut this app down. A POST of "OperationsWithModifiedState" turns an
 * XML-serialized list of operations into objects and hands it to a callback that the owner
 * assigns. Each handler queues its work on the App dispatcher with BeginInvoke and returns an
 * acknowledgement at once, so the reply never waits for that work.
 */
namespace CydaTraAgent.Services
{
    using NORSANEX.IPC;

    /// <summary>
    /// IPC server registered under "CydaTraAgentService" that answers requests from the main app;
    /// work that touches the UI is queued on the application dispatcher instead of run on the IPC
    /// thread.
    /// </summary>
    public class AgentServiceServer : IPCServer
    {
        /**
		 * Handle operations list
		 */ 
        public System.Action<System.Collections.Generic.List<NORSANEX.Operation>> OnOperationsWithModifiedState { get; set; }
		
        /**
         * Computed Property
         */
        
        App _App
        {
            // Application.Current is cast with "as", so this is null unless the running
            // application is an App; every handler that uses it requires that.
            get { return System.Windows.Application.Current as App; }
        }

        #region Init / Finalization

        /// <summary>
        /// Passes the service name to the base class, which registers the server under it.
        /// </summary>
        public AgentServiceServer() : base("CydaTraAgentService") {}

        #endregion



        #region Handling IPC notifications

        public override void OnIPCServerError(IPCError error)
        {
            // Server errors are only logged; nothing is retried or reset here.
            Logger.Log(error);
        }

        #endregion

        #region Handling IPC requests

        public override IPCResponse OnIPCRequest(IPCRequest request)
        {
            // Every request is logged before it is routed, including ones rejected below.
            Logger.Log("OnIPCRequest: '" + request + "'");
            // Only Header, Get and Post are handled; any other type gets a BadFormat error.
            switch (request.Type)
            {
                case IPCRequestType.Header:
                    return _OnHeaderRequest(request);
                case IPCRequestType.Get:
                    return _OnGetRequest(request);
                case IPCRequestType.Post:
                    return _OnPostRequest(request);
                default:
                    return IPCResponse.ErrorResponse(IPCErrorCode.IPCRequestErrorBadFormat, 
                        "Unknown request type: " + request.Type);
            }
        }

        public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response)
        {
            // Upload and download streams are not used by this server; every chunk is reported
            // answered Continue.
            return delegate(IPCStream dataStream, IPCStreamChunk dataChunk)
            {
                return IPCStreamStatus.Continue;
            };
        }

        public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response)
        {
            return delegate(IPCStream dataStream, IPCStreamChunk dataChunk)
            {
                return IPCStreamStatus.Continue;
            };
        }

        #endregion

        #region Request handlers
		
        IPCResponse _OnHeaderRequest(IPCRequest request)
        {
            // Header requests are always rejected, whatever they contain.
            return IPCResponse.ErrorResponse(IPCErrorCode.IPCRequestErrorBadFormat, "Unknown request: " + request);
        }
		
        /// <summary>
        /// Queries are compared exactly, case-sensitive; anything else gets a
        /// IPCRequestErrorBadFormat error.
        /// </summary>
        IPCResponse _OnGetRequest(IPCRequest request)
        {
            if (request.Query == "cydaTraDidStart")
            {
                return _HandleCydaTraDidStartRequest(request);
            }
			
            if (request.Query == "cydaTraWillShutdown")
            {
                return _HandleCydaTraWillShutdownRequest(request);
            }
			
            if (request.Query == "Shutdown")
            {
                return _HandleShutdownRequest(request);
            }
			
            return IPCResponse.ErrorResponse(IPCErrorCode.IPCRequestErrorBadFormat, "Unknown request: " + request);
        }
		
        IPCResponse _OnPostRequest(IPCRequest request)
        {
            // Exact, case-sensitive match, as for GET; this is the only POST query accepted.
            if (request.Query == "OperationsWithModifiedState")
            {
                return _HandleOperationsWithModifiedStateRequest(request);
            }
			
            return IPCResponse.ErrorResponse(IPCErrorCode.IPCRequestErrorBadFormat, "Unknown request: " + request);
        }

        #endregion

        #region request Handlers

        IPCResponse _HandleOperationsWithModifiedStateRequest(IPCRequest request)
        {
            System.Collections.Generic.List<NORSANEX.Operation> operations = new System.Collections.Generic.List<NORSANEX.Operation>();

            // The body is parsed only when a callback is set, so without a listener it is never
            // deserialized.
            if (OnOperationsWithModifiedState != null)
            {
                NORSANEX.Data.SerializedXDocument collection = NORSANEX.Data.SerializedXDocument
                    .CreateFromString(request.Data as string);

                operations = collection.Deserialize<System.Collections.Generic.List<NORSANEX.Operation>>();

                // The callback and the list are queued for the UI thread; this returns before the
                // callback runs, so exceptions it throws cannot change the reply.
                _App.Dispatcher.BeginInvoke(OnOperationsWithModifiedState, operations);
            }
            else
            {
                Logger.Error("OnOperationsWithModifiedState has not been set. Operations list will be lost...");
            }

            // The ack is sent in both branches, so the sender cannot tell that the list was
            // dropped.
            return IPCResponse.AckResponse();
        }
		
        IPCResponse _HandleCydaTraDidStartRequest(IPCRequest request)
        {
            // When the main app reports that it started, all serialized operations held by the
            // operation list's data source are cleared on the UI thread.
            _App.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                Externals.Operations.OperationListViewController.GetInstance()
                    .DataSource.ClearAllSerializedOperations();
            }));
			
            return IPCResponse.AckResponse();
        }

        IPCResponse _HandleCydaTraWillShutdownRequest(IPCRequest request)
        {
            // When the main app says it will shut down, those operations are aborted rather than
            // cleared.
            _App.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                Externals.Operations.OperationListViewController.GetInstance()
                    .DataSource.AbortAllSerializedOperations();
            }));

            return IPCResponse.AckResponse();
        }

        IPCResponse _HandleShutdownRequest(IPCRequest request)
        {
            // Shutdown is only queued, so the ack below is returned before the queued shutdown
            // runs.
            _App.Dispatcher.BeginInvoke(new System.Action(_App.Shutdown));

            return IPCResponse.AckResponse();
        }
		
        #endregion
    }
}
