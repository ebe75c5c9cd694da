/*
 * A ViewKit button that behaves exactly like the WPF Button it extends.
 */
namespace ViewKit
{
    public class Button : System.Windows.Controls.Button
    {
    }
}
