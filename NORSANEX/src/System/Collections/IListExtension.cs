/*
 * Collection helpers that copy a non-generic IList into a typed List<T> and join a generic IList
 * into a separator-delimited string. Each element's text comes from an optional caller-supplied
 * formatter, or from ToString when none is given.
 */
namespace System.Collections
{
    public static class IListExtension
    {
        public static Collections.Generic.List<T> ToList<T>(this IList source)
        {
            Collections.Generic.List<T> list = new Collections.Generic.List<T>();
            // The foreach casts each item to T, so an item that can't be converted to T throws
            // InvalidCastException.
            foreach (T item in source)
            {
                list.Add(item);
            }
            return list;
        }
        public static string Join<T>(this Collections.Generic.IList<T> source, char separator, Func<T, string> valueGetter = null)
        {
            return Join<T>(source, separator.ToString(), valueGetter);
        }

        /// <summary>
        /// Uses the same separator rule as the array Join, but valueGetter, when given, replaces
        /// ToString for every element: {1,2} with "-" and x =&gt; (x * 10).ToString() gives
        /// "10-20". An empty list gives "".
        /// </summary>
        public static string Join<T>(this Collections.Generic.IList<T> source, string separator, Func<T, string> valueGetter = null)
        {
            var joined = "";
            int i = 0;
            if (source.Count > 0)
            {
                for (; i < source.Count - 1; i++)
                {
                    // Without valueGetter, a null element throws when ToString is called.
                    joined += ((valueGetter != null) ? valueGetter(source[i]) : source[i].ToString()) + separator;
                }
                joined += (valueGetter != null) ? valueGetter(source[i]) : source[i].ToString();
            }
            return joined;
        }
    }
}
