/*
 * A ViewKit label that is a plain WPF TextBlock with nothing added.
 */
namespace ViewKit
{
    public class Label : System.Windows.Controls.TextBlock
    {
    }
}
