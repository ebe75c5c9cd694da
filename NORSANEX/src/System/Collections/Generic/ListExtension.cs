/*
 * Copies a list into a new list of another reference type using the as operator, so any element
 * that isn't a TOut becomes null rather than being dropped, and the count is kept.
 */
namespace System.Collections.Generic
{
    public static class ListExtension
    {
        public static List<TOut> ConvertList<TIn, TOut>(this List<TIn> source) where TIn : class where TOut : class
        {
            List<TOut> convertedList = new List<TOut>();
            foreach (TIn sourceInstance in source)
            {
                convertedList.Add(sourceInstance as TOut);
            }
            return convertedList;
        }
    }
}
