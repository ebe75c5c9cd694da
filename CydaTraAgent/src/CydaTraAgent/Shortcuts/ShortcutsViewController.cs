/*
 * Keeps a list of storage shortcuts in step with device events and lets the user mount or unmount
 * one from a context menu. The list and its default collection view are built before
 * InitializeComponent runs. On each Loaded, an observer is created for four DeviceManager
 * notifications if none exists yet, and asynchronous device notifications are started; both steps
 * happen only when the iTunes helper reports the components needed to run. Handlers queue their UI
 * work on the view's Dispatcher: a device appearing or being removed rebuilds the whole list from
 * the ShortcutManager singleton, and a status change updates the reachability of matching entries.
 */
using CydaTraAgent.MountPoints;
using System.Collections.Generic;

namespace CydaTraAgent.Shortcuts
{
    public partial class ShortcutsViewController
    {
        #region Properties
        /// <summary>
        /// Null until a subscription succeeds and set back to null on unsubscribe; the Loaded
        /// handler uses that null to decide whether to subscribe.
        /// </summary>
        private NORSANEX.Notifications.GenericObserver _DeviceManagerObserver;
        public List<StorageShortcut> StorageShortcutList { get; private set; }
        /// <summary>
        /// A List raises no change events, so this view only shows changes after Refresh, which
        /// ReloadShortcutsInfo calls.
        /// </summary>
        public System.Windows.Data.ListCollectionView StorageShortcutCollectionView { get; private set; }
        #endregion

        #region Initialization

        public ShortcutsViewController()
        {
            StorageShortcutList = new List<StorageShortcut>();
            StorageShortcutCollectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(StorageShortcutList)
                as System.Windows.Data.ListCollectionView;

            // Hooked before InitializeComponent, so the handler is in place before the view can
            // load.
            Loaded += _ShortcutsViewController_Loaded;

            InitializeComponent();
        }

        void _ShortcutsViewController_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded fires again each time the page comes back; one observer is enough.
            if (_DeviceManagerObserver == null)
                SubscribeToDeviceManagerNotifications();
            // Runs on every Loaded, even when the observer already exists.
            StartDeviceManagerNotifications();
        }

        #endregion

        #region Handlers

        private void _MountUnmountMenuItem_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem mnuItem = e.Source as System.Windows.Controls.MenuItem;
            StorageShortcut childItem = System.Windows.DependencyObjectExtension.GetCurrentDataContext<StorageShortcut>(mnuItem);
            // Toggles by current state: a mounted shortcut is unmounted and any other is mounted,
            // both through the StorageMountPointManager singleton.
            if (childItem.IsMounted) {
                NORSANEX.Singleton<StorageMountPointManager>.Instance.UnmountStorageShortcut(childItem);
            }
            else {
                NORSANEX.Singleton<StorageMountPointManager>.Instance.MountStorageShortcut(childItem);
            }
        }

        #endregion

        #region NORSANEX.DeviceManager Notifications

        public void SubscribeToDeviceManagerNotifications()
        {
            // Without the required components no observer is created, the field stays null, and
            // the next Loaded tries again.
            if (!NORSANEX.Singleton<Externals.Helpers.iTunes>.Instance.HasMinimumComponentsToRunCydaTraInstalled())
            {
                return;
            }

            _DeviceManagerObserver = new NORSANEX.Notifications.GenericObserver(HandleDeviceManagerNotification,
                NORSANEX.DeviceManager.NotificationDeviceAvailable,
                NORSANEX.DeviceManager.NotificationDeviceStatusChanged,
                NORSANEX.DeviceManager.NotificationDeviceRemoved,
                NORSANEX.DeviceManager.NotificationDeviceConnectionFailed);
        }

        public void UnsubscribeToDeviceManagerNotifications()
        {
            // Needs a prior successful subscribe; the field is null otherwise.
            _DeviceManagerObserver.Remove(
                NORSANEX.DeviceManager.NotificationDeviceAvailable,
                NORSANEX.DeviceManager.NotificationDeviceStatusChanged,
                NORSANEX.DeviceManager.NotificationDeviceRemoved,
                NORSANEX.DeviceManager.NotificationDeviceConnectionFailed);
            // Cleared so that the next Loaded subscribes again.
            _DeviceManagerObserver = null;
        }

        public void StartDeviceManagerNotifications()
        {
            if (NORSANEX.Singleton<Externals.Helpers.iTunes>.Instance.HasMinimumComponentsToRunCydaTraInstalled())
            {
                NORSANEX.DeviceManager.getInstance().startNotificationsASync();
            }
        }

        public void HandleDeviceManagerNotification(NORSANEX.Notification notification)
        {
            string notificationName = notification.name();

            // Sanity Checks
            if (!notification.infos().ContainsKey(NORSANEX.DeviceManager.NotificationInfoKeyDevice)) {
                return;
            }

            NORSANEX.BasicObject obj = notification.infos()[NORSANEX.DeviceManager.NotificationInfoKeyDevice];
            if (obj == null) {
                NORSANEX.Debugging.Stef.Error("infos[ DeviceManager.NotificationInfoKeyDevice ] is null...", new object[0]);
                return;
            }

            NORSANEX.Device device = NORSANEX.Device.DeviceFromNORSANEXObject(obj);
            if (device == null) {
                NORSANEX.Debugging.Stef.Error("device is null...");
                return;
            }

            // Available and removed both rebuild the whole list, whichever device sent the
            // notification; only a status change uses the device itself.
            if (notificationName == NORSANEX.DeviceManager.NotificationDeviceAvailable) {
                Dispatcher.BeginInvoke((System.Action)(() => {
                    ReloadShortcutsInfo();
                }));
            }
            else if (notificationName == NORSANEX.DeviceManager.NotificationDeviceStatusChanged)
            {
                // The device is passed as the BeginInvoke argument so the queued call gets this
                // notification's device.
                Dispatcher.BeginInvoke((System.Action<NORSANEX.Device>)((x) => {
                    DeviceStatusChanged(x);
                }), device);
            }
            else if (notificationName == NORSANEX.DeviceManager.NotificationDeviceRemoved)
            {
                Dispatcher.BeginInvoke((System.Action)(() => {
                    ReloadShortcutsInfo();
                }));
            }
            else if (notificationName == NORSANEX.DeviceManager.NotificationDeviceConnectionFailed)
            {
                // A failed connection is only logged and leaves the list unchanged.
                NORSANEX.Debugging.Stef.Warning("Failed to connect to device");
            }
            else {
                NORSANEX.Debugging.Stef.Warning("Received unmanaged notification with name: " + notificationName);
            }
        }

        public void ReloadShortcutsInfo()
        {
            StorageShortcut info;

            // Make a copy of the old list
            List<StorageShortcut> oldList = new List<StorageShortcut>(StorageShortcutList);

            StorageShortcutList.Clear();
            foreach (NORSANEX.Shortcut shortcut in NORSANEX.Singleton<Externals.Datasets.Shortcuts.ShortcutManager>.Instance.Shortcuts)
            {
                // Linear search per shortcut, so the cost grows with old count times new count.
                if ((info = _GetShortcutInfoWithUrlFromList(shortcut.Url, oldList)) != null)
                {
                    StorageShortcutList.Add(info);
                }
                else {
                    // Create a new one
                    StorageShortcutList.Add(new StorageShortcut(new Externals.Datasets.Shortcuts.Shortcut(shortcut)));
                }
            }

            // Required, since clearing and refilling the List does not notify the view.
            StorageShortcutCollectionView.Refresh();			
        }

        StorageShortcut _GetShortcutInfoWithUrlFromList(string url, List<StorageShortcut> shortcutInfoList)
        {
            foreach (StorageShortcut info in shortcutInfoList)
            {
                // The first entry with an equal Url is reused; a later entry with the same Url
                // never is.
                if (info.Url == url)
                {
                    return info;
                }
            }

            return null;
        }

        public void DeviceStatusChanged(NORSANEX.Device device)
        {
            NORSANEX.Debugging.Stef.Log("Device status changed for Device: " + device.udid());

            foreach (StorageShortcut storageInfo in StorageShortcutList)
            {
                // Every entry whose storage item's Device equals this device takes its current
                // reachability; unlike a reload, no Refresh is called here.
                if (storageInfo.RootNode.StorageItem.Device == device)
                {
                    storageInfo.ReachabilityStatus = device.reachabilityStatus();
                }
            }
        }
        #endregion
    }
}
