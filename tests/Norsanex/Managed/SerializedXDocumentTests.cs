/*
 * Drives SerializedXDocument through its string entry point and checks the typed result. The
 * fixture's header maps alias names to type names, and objects and data refer to those aliases
 * inside a list element. One test covers alias lookup, typed values, entity decoding and untyped
 * data, and the other covers a body with nothing in it.
 */
using System.Collections.Generic;
using NORSANEX;
using NORSANEX.Data;
using Xunit;

namespace Tests.Norsanex.Managed
{
    public class SerializedXDocumentTests
    {
        // The second object names no types: the list's item type and the property types stand in.
        const string Operations =
            "<Root><Header>" +
            "<Alias AliasName=\"a0\" AliasValue=\"NORSANEX.Operation, NORSANEX\"/>" +
            "<Alias AliasName=\"a1\" AliasValue=\"NORSANEX.Operation+Status, NORSANEX\"/>" +
            "</Header><Body><List ListType=\"System.Collections.Generic.List`1[[NORSANEX.Operation, NORSANEX]]\">" +
            "<Object ObjectType=\"a0\">" +
            "<Property PropertyName=\"UUID\"><Data DataType=\"System.String\">op-1</Data></Property>" +
            "<Property PropertyName=\"Name\"><Data DataType=\"System.String\">Backup &amp; export</Data></Property>" +
            "<Property PropertyName=\"OperationStatus\"><Data DataType=\"a1\">Completed</Data></Property>" +
            "<Property PropertyName=\"Progress\"><Data DataType=\"System.Double\">0.75</Data></Property>" +
            "</Object>" +
            "<Object><Property PropertyName=\"UUID\"><Data>op-2</Data></Property>" +
            "<Property PropertyName=\"OperationStatus\"><Data>Failed</Data></Property>" +
            "<Property PropertyName=\"Unknown\"><Data>x</Data></Property></Object>" +
            "</List></Body></Root>";

        [Fact]
        public void ListOfOperationsDeserializes()
        {
            List<Operation> operations = SerializedXDocument.CreateFromString(Operations).Deserialize<List<Operation>>();

            // A count of two means the second object, with no type names and an Unknown property,
            // is still read into the list rather than dropped.
            Assert.Equal(2, operations.Count);
            Assert.Equal("op-1", operations[0].UUID);
            // The source text escapes the ampersand as &amp;, so this checks that the entity is
            // decoded.
            Assert.Equal("Backup & export", operations[0].Name);
            Assert.Equal(Operation.Status.Completed, operations[0].OperationStatus);
            Assert.Equal(0.75, operations[0].Progress);
            Assert.Equal("op-2", operations[1].UUID);
            Assert.Equal(Operation.Status.Failed, operations[1].OperationStatus);
        }

        [Fact]
        public void EmptyBodyGivesDefault()
        {
            // An empty Body yields the default for the requested type, and for List<Operation>
            // that is null, not an empty list.
            Assert.Null(SerializedXDocument.CreateFromString("<Root><Header/><Body/></Root>").Deserialize<List<Operation>>());
        }
    }
}
