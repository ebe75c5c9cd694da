/*
 * Exercises extension methods on sequences, strings, objects and types through table-driven cases,
 * each row pairing an input with its expected output. The cases cover joining, slicing, file name
 * cleaning, truncation, key-path reading and finding a method that matches a model signature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Tests.Norsanex.Managed
{
    public class SystemExtensionTests
    {
        [Theory]
        [InlineData(new int[0], "")]
        [InlineData(new[] { 7 }, "7")]
        [InlineData(new[] { 1, 2, 3 }, "1, 2, 3")]
        public void JoinPutsTheSeparatorOnlyBetweenItems(int[] items, string expected)
        {
            Assert.Equal(expected, items.Join(", "));
            // The list overload with a char separator and a selector must give the same text with
            // ';' in place of ', ', so "1, 2, 3" becomes "1;2;3" and the empty case stays empty.
            Assert.Equal(expected.Replace(", ", ";"), ((IList<int>)items).Join(';', i => i.ToString()));
        }

        [Theory]
        [InlineData(1L, 2L, "bc")]
        [InlineData(1L, null, "bcd")]
        [InlineData(3L, 2L, "")]
        [InlineData(0L, 0L, "")]
        [InlineData(-1L, null, "")]
        public void SliceGivesEmptyOutsideBounds(long start, long? length, string expected)
        {
            // On "abcd", start 1 with length 2 gives "bc", and a null length runs to the end,
            // giving "bcd". Start 3 with length 2 would end past the last index and gives empty
            // rather than a clipped "d", as does a negative start.
            Assert.Equal(expected, new string("abcd".ToCharArray().Slice(start, length)));
        }

        // '/' and '\0' are invalid in file names on every platform.
        [Theory]
        [InlineData("a/b\0c", "-", "a-b-c")]
        [InlineData("a/b", null, "ab")]
        [InlineData("a/b", "x/", "a_b")]
        [InlineData("plain.txt", "_", "plain.txt")]
        public void ToValidFileNameReplacesInvalidCharacters(string source, string replacement, string expected)
        {
            // A null replacement deletes each invalid character, and a replacement that itself
            // holds an invalid character is not used: that row expects '_' instead.
            Assert.Equal(expected, source.ToValidFileName(replacement));
        }

        [Theory]
        [InlineData(StringTruncatingStyle.Left, 10, "...fghijkl")]
        [InlineData(StringTruncatingStyle.Middle, 10, "abc...ijkl")]
        [InlineData(StringTruncatingStyle.Right, 10, "abcdefg...")]
        [InlineData(StringTruncatingStyle.Right, 2, "ab...")]
        [InlineData(StringTruncatingStyle.Right, 12, "abcdefghijkl")]
        public void TruncatedStringStyles(StringTruncatingStyle style, int maxLength, string expected)
        {
            // Cutting the twelve-letter source to 10 keeps 7 letters plus the three dots: the
            // first 7 for Right, the last 7 for Left, and 3 before and 4 after for Middle. A limit
            // of 2 still gives "ab...", which is five characters, and a limit equal to the length
            // leaves the source whole.
            Assert.Equal(expected, "abcdefghijkl".TruncatedString(style, maxLength));
        }

        [Fact]
        public void TruncatedStringFloorKeepsShortSources()
        {
            // Unlike the twelve-letter source cut at 2, this four-letter source over a limit of 3
            // comes back whole.
            Assert.Equal("abcd", "abcd".TruncatedString(StringTruncatingStyle.Right, 3));
        }

        class Node
        {
            public string Name { get; set; }
            public Node Child { get; set; }
            int Compute(string s) { return s.Length; }
        }

        [Theory]
        [InlineData("Child.Name", true, "leaf")]
        [InlineData("Child.Child", true, null)]
        [InlineData("Child.Child.Name", false, null)]
        [InlineData("Child.Missing", false, null)]
        public void KeyPaths(string keyPath, bool exists, string value)
        {
            // The leaf's Child is null, so "Child.Child" exists and reads null. "Child.Child.Name"
            // steps through that null and counts as missing, as does an unknown property.
            var root = new Node { Name = "root", Child = new Node { Name = "leaf" } };
            Assert.Equal(exists, root.KeyPathExists(keyPath));
            Assert.Equal(value, root.ValueForKeyPath(keyPath));
        }

        /// <summary>
        /// Only the signatures matter here: IntModel matches Compute's string parameter and int
        /// return, while ObjectModel matches the parameter but returns object.
        /// </summary>
        static int IntModel(string s) { return 0; }
        static object ObjectModel(string s) { return null; }

        [Fact]
        public void GetMethodFromModelChecksTheReturnType()
        {
            MethodInfo intModel = typeof(SystemExtensionTests).GetMethod("IntModel", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo objectModel = typeof(SystemExtensionTests).GetMethod("ObjectModel", BindingFlags.NonPublic | BindingFlags.Static);

            Assert.NotNull(typeof(Node).GetMethodFromModel(intModel, "Compute"));
            Assert.Null(typeof(Node).GetMethodFromModel(objectModel, "Compute"));
            // Compute is an instance method, so the static lookup finds nothing even with a
            // matching model.
            Assert.Null(typeof(Node).GetStaticMethodFromModel(intModel, "Compute"));
        }
    }
}
