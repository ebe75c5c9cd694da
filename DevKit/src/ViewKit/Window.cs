/*
 * A ViewKit window that behaves exactly like the WPF Window it extends.
 */
namespace ViewKit
{
    public class Window : System.Windows.Window
    {
    }
}
