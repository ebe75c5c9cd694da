namespace Externals.Datasets.Shortcuts {
    /// <summary>
    /// Keeps a toolkit shortcut; Url names the storage it leads to.
    /// </summary>
    public class Shortcut {
        NORSANEX.Shortcut _Shortcut;

        public Shortcut(NORSANEX.Shortcut shortcut) {
            _Shortcut = shortcut;
        }

        public string Url { get { return _Shortcut.Url; } }
    }
}
