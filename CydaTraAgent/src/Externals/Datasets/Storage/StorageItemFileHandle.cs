namespace Externals.Datasets.Storage {
    /// <summary>
    /// The bytes of one read or write; BufferLength is how many of them were transferred.
    /// </summary>
    public class StorageItemFileHandle {
        public byte[] Buffer { get; set; }
        public uint BufferLength { get; set; }
    }
}
