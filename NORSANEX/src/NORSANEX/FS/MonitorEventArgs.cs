/*
 * An EventArgs subclass that adds no data of its own.
 */
using System;

namespace NORSANEX.FS {

	public class MonitorEventArgs : EventArgs {
	}

}
