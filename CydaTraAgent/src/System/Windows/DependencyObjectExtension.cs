using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows
{
    public static class DependencyObjectExtension
    {
        /// <summary>
        /// The nearest data context of type T, from the object up through its parents; a context
        /// menu goes on from the element it was opened on. default(T) when none is found.
        /// </summary>
        public static T GetCurrentDataContext<T>(this DependencyObject obj)
        {
            while (obj != null)
            {
                if (obj is FrameworkElement element && element.DataContext is T context)
                    return context;

                if (obj is ContextMenu menu)
                    obj = menu.PlacementTarget;
                else
                    obj = LogicalTreeHelper.GetParent(obj) ?? (obj is Visual ? VisualTreeHelper.GetParent(obj) : null);
            }
            return default(T);
        }
    }
}
