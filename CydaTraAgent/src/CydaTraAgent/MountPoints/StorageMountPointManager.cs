/*
 * Tracks which storage shortcuts are mounted on drive letters, keyed by shortcut URL, in one
 * shared instance. Mounting picks the lowest free letter from E to Y and records the mount point.
 * It then sends the letter and an icon path to the mounting service client, and mounts. Unmounting
 * drops the record, tells the service to unset the icon, unmounts, and empties the shortcut's root
 * node. Mount, unmount and lookup take _Lock. When the application exits, every recorded mount is
 * unmounted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

using NORSANEX;
using Externals.Datasets.Storage;
using Externals.Helpers;

using CydaTraAgent.Services;
using CydaTraAgent.Shortcuts;
using NORSANEX.Debugging;

namespace CydaTraAgent.MountPoints
{
    public class StorageMountPointManager : Singleton<StorageMountPointManager>
    {
        private object _Lock = new object();
        private MountingServiceClient _MountingServiceClient = new MountingServiceClient();
        private Dictionary<String, StorageMountPoint> _ActiveMountPoints = new Dictionary<String, StorageMountPoint>();

        
        protected StorageMountPointManager()
        {
            ( Application.Current as App ).Exit += _MountPointManager_Exit;
        }
        
        void _MountPointManager_Exit(Object sender, ExitEventArgs e)
        {
            // The values are copied first because each unmount removes its entry from the
            // dictionary, and changing a dictionary while enumerating it throws.
            List<StorageMountPoint> mountPoints = new List<StorageMountPoint>( _ActiveMountPoints.Values );
            foreach( StorageMountPoint mountPoint in mountPoints )
            {
                UnmountStorageShortcut( mountPoint.StorageShortcut );
            }
        }

        public void MountStorageShortcut( StorageShortcut storageShortcut )
        {
            lock( _Lock )
            {
                // A second mount of the same URL only logs a warning. The existing mount point is
                // left as it is.
                if( _ActiveMountPoints.ContainsKey( storageShortcut.Url ) )
                {
                    Stef.Warning( "A mount point for the url: " + storageShortcut.Url + "\nis already active..." );
                    return;
                }

                Char driveLetter = _GetNextAvailableDriveLetter();
                // Zero is the "no letter free" value returned by _GetNextAvailableDriveLetter.
                if( driveLetter == (Char) 0 )
                {
                    Stef.Error( "No drive letter available..." );
                    return;
                }

                StorageMountPoint mountPoint = new StorageMountPoint( storageShortcut );
                // The entry is added before mounting so that a failing mount can find and remove
                // it through OnMountError.
                _ActiveMountPoints.Add( storageShortcut.Url, mountPoint );

                _SetVolumeIconForMountPoint( mountPoint, driveLetter );

                // On a mount error the entry is dropped and the service asked to unset the icon.
                // _Lock is a Monitor lock, which the same thread can take again.
                mountPoint.OnMountError = (s, status) => _RemoveStorageShortcut( storageShortcut );

                mountPoint.MountOnDriveLetter( driveLetter );
            }
        }


        public void UnmountStorageShortcut( StorageShortcut storageShortcut )
        {
            lock( _Lock )
            {
                if( !_ActiveMountPoints.ContainsKey( storageShortcut.Url ) )
                {
                    Stef.Warning( "No active mount point found for the url: " + storageShortcut.Url );
                    return;
                }

                StorageMountPoint mountPoint = _ActiveMountPoints[ storageShortcut.Url ];

                // This also sends the unmounting request for the letter, before the mount point
                // itself is unmounted.
                _RemoveStorageShortcut( storageShortcut );

                mountPoint.Unmount();

                // The children are copied into a new list, so the collection handed over is
                // separate from the one being emptied.
                storageShortcut.RootNode.RemoveChildren( new List<StorageItemNode>( storageShortcut.RootNode.ChildrenNodes ));
                storageShortcut.RootNode.StorageItem.NeedsUpdate = true;
            }
        }


        public Boolean DriveLetterIsActiveMountPoint(String driveLetter)
        {
            lock( _Lock )
            {
                foreach( StorageMountPoint mountPoint in _ActiveMountPoints.Values )
                if( mountPoint.DriveLetter == driveLetter[ 0 ] )
                    return true;
            }

            return false;
        }


        private void _RemoveStorageShortcut( StorageShortcut storageShortcut )
        {
            lock( _Lock )
            {
                // A URL that is no longer recorded is ignored. A second removal for the same
                // shortcut therefore does nothing.
                if( !_ActiveMountPoints.ContainsKey( storageShortcut.Url ) )
                    return;

                StorageMountPoint mountPoint = _ActiveMountPoints[ storageShortcut.Url ];

                _UnsetVolumeIconForDriveLetter( mountPoint.DriveLetter );

                _ActiveMountPoints.Remove( storageShortcut.Url );
            }
        }


        private Char _GetNextAvailableDriveLetter()
        {
            List<Char> availableLetters = new List<Char>();
            // Only E through Y are candidates, so A to D and Z are never handed out.
            foreach( Char letter in "EFGHIJKLMNOPQRSTUVWXY" )
                availableLetters.Add( letter );
            
            foreach( DriveInfo drive in DriveInfo.GetDrives() )
            {
                // Each existing drive's first letter is uppercased and struck out. With drives C,
                // D and E present, F is returned.
                availableLetters.Remove( drive.Name.Substring( 0, 1 ).ToUpperInvariant()[ 0 ] );
            }
            
            if( availableLetters.Count > 0 )
                return availableLetters[ 0 ];

            Stef.Warning( "No available drive letter found. Returning '( char )0'..." );
            return (Char) 0;
        }


        private void _SetVolumeIconForMountPoint(StorageMountPoint mountPoint, Char driveLetter)
        {
            String iconName = mountPoint.StorageShortcut.RootNode.IconNamed;

            // A root shown with the generic folder image takes its device's icon instead.
            if( iconName == StorageItemNode.FolderImageNamed )
                iconName = mountPoint.StorageShortcut.RootNode.StorageItem.Device.iconPath();

            String fullPath = Externals.Helpers.Image.FullPathForImageNamed( iconName );

            _MountingServiceClient.MountingRequest( driveLetter.ToString(), fullPath);
        }


        private void _UnsetVolumeIconForDriveLetter(Char driveLetter)
        {
            _MountingServiceClient.UnmountingRequest( driveLetter.ToString() );
        }
    }
}
