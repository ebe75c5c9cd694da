/*
 * Describes one dialog button: its caption, whether it acts as normal, default or cancel, and the
 * integer result it reports.
 */
using System.Windows;
using System.Windows.Controls;

namespace Externals.UICustom.DialogBox
{
	public class DialogButton
	{
		public enum Behavior {	Normal,	Default, Cancel}
		
		public string						 Text				{ get; set; }
		public Behavior						 BehaviorType		{ get; set; }
		public int?							 ResultValue		{ get; set; }
		
		public DialogButton(string text, Behavior behavior, int resultValue)
		{
			Text			= text;
			BehaviorType	= behavior;
			ResultValue		= resultValue;
		}
	}
}
