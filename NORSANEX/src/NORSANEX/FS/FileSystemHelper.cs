/*
 * Handler signature for file-change monitor events, receiving the source and a MonitorEventArgs.
 */
namespace NORSANEX.FS {
	public delegate void MonitorFileChangedEventHandler(object source, MonitorEventArgs e);
}
