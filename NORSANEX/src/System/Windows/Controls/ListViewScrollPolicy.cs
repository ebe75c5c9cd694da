/*
 * List view scroll target: the top or the bottom.
 */
using System.Windows;
using System.Windows.Controls;

namespace System.Windows.Controls {
	public enum ListViewScrollPolicy {

		Top,

		Bottom

	}
}
