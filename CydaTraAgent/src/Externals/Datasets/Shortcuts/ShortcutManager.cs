using System.Collections.Generic;
namespace Externals.Datasets.Shortcuts {
    /// <summary>
    /// The toolkit's storage shortcuts, as they are now.
    /// </summary>
    public class ShortcutManager {
        protected ShortcutManager() {
        }

        public IEnumerable<NORSANEX.Shortcut> Shortcuts {
            get { return NORSANEX.DeviceManager.getInstance().storageShortcuts(); }
        }
    }
}
