using System.Collections.Generic;
using System.Linq;
namespace Externals.Datasets.Storage {
    /// <summary>
    /// A place in the tree of a storage. The children nodes follow the item's Children: a fresh
    /// fetch of the item replaces them with new nodes, and RemoveChild only detaches until then.
    /// </summary>
    public class StorageItemNode {
        public const string FolderImageNamed = "Folder";

        List<StorageItemNode> _Children = new List<StorageItemNode>();
        List<StorageItem> _ChildrenSource = null;

        public StorageItemNode(StorageItem storageItem, StorageItemNode parent = null) {
            StorageItem = storageItem;
            Parent = parent;
        }

        public StorageItem StorageItem { get; private set; }
        public StorageItemNode Parent { get; private set; }
        public StorageItemNode Root { get { return Parent == null ? this : Parent.Root; } }

        /// <summary>
        /// The nodes from the root down to this one.
        /// </summary>
        public IList<StorageItemNode> ItemPath {
            get {
                List<StorageItemNode> path = Parent == null ? new List<StorageItemNode>() : (List<StorageItemNode>)Parent.ItemPath;
                path.Add(this);
                return path;
            }
        }

        public string LocalizedName { get { return StorageItem.Name; } }
        public bool IsDirectory { get { return StorageItem.isDirectory(); } }
        public bool IsHidden { get { return LocalizedName.StartsWith("."); } }
        public bool IsUpdating { get { return StorageItem.IsUpdating; } }
        public ulong RealSize { get { return StorageItem.size(); } }
        public string IconNamed { get { return IsDirectory ? FolderImageNamed : "File"; } }

        /// <summary>
        /// A copy, so the caller may remove what it enumerates. A folder never fetched is fetched first.
        /// </summary>
        public IEnumerable<StorageItemNode> ChildrenNodes {
            get {
                lock (this) {
                    if (StorageItem.NeedsUpdate && IsDirectory)
                        StorageItem.PerformUpdateRequest();
                    if (_ChildrenSource != StorageItem.Children) {
                        _ChildrenSource = StorageItem.Children;
                        _Children = _ChildrenSource.Select(item => new StorageItemNode(item, this)).ToList();
                    }
                    return new List<StorageItemNode>(_Children);
                }
            }
        }

        public void RemoveChild(StorageItemNode node) {
            lock (this)
                _Children.Remove(node);
        }

        public void RemoveChildren(IEnumerable<StorageItemNode> nodes) {
            lock (this)
                foreach (StorageItemNode node in nodes.ToList())
                    _Children.Remove(node);
        }

        /// <summary>
        /// Fetches the item again; the children nodes are rebuilt from the new listing.
        /// </summary>
        public void RefreshData() {
            StorageItem.NeedsUpdate = true;
            StorageItem.PerformUpdateRequest();
        }

        public override string ToString() {
            return StorageItem.url();
        }
    }
}
