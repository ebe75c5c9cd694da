/*
 * Extension methods for arrays: joining the elements into one string with a separator, and copying
 * a range into a new array. An empty array gives an empty string, and an out-of-range slice
 * request gives an empty array instead of throwing.
 */
namespace System
{
    public static class ArrayExtension
    {
        #region Join
        public static string Join<T>(this T[] array, char separator)
        {
            return Join<T>(array, separator.ToString());
        }

        /// <summary>
        /// Appends each element's string form, with the separator only between elements, so {1,2,3}
        /// with "," gives "1,2,3".
        /// </summary>
        public static string Join<T>(this T[] array, string separator)
        {
            var joined = "";
            int i = 0;
            if (array.Length > 0)
            {
                for (; i < array.Length - 1; i++)
                {
                    joined += array[i] + separator;
                }
                // After the loop, i is the last index, so the final element is added without a
                // trailing separator.
                joined += array[i];
            }
            return joined;
        }
        #endregion

        /// <summary>
        /// With no length, copies from startIndex to the end: a 5-element array with startIndex 2
        /// gives 3 elements. A start outside the array, a length below 1, or a length past the end
        /// returns an empty array.
        /// </summary>
        public static T[] Slice<T>(this T[] array, long startIndex, long? length = null)
        {
            long l = length ?? 0;
            if (startIndex < 0 || startIndex >= array.Length)
                return new T[0];
            if (length == null)
                l = array.Length - startIndex;
            else if (length < 1 || length > array.Length - startIndex)
                return new T[0];
            var slicedArray = new T[l];
            Array.Copy(array, startIndex, slicedArray, 0, l);
            return slicedArray;
        }
    }
}
