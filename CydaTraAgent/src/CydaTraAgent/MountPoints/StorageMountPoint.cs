/*
 * Mounts a storage shortcut as a Windows drive through Dokan and shows dialogs for dataset update
 * failures. MountOnDriveLetter marks the mount active, builds a per-mount temp folder and starts
 * DokanMain on a worker thread. That thread stays inside DokanMain until the drive goes away or
 * mounting fails. Unmount and the worker both reach _Cleanup, which resets the drive state and
 * deletes the temp folder. All state is guarded by the one re-entrant _Lock, so public calls may
 * nest inside each other.
 */
using System;
using System.Collections.Generic;
using NORSANEX;
using NORSANEX.Debugging;
using NORSANEX.Helpers;
using Externals.Datasets.BaseClasses;
using Externals.Datasets.Storage;
using Externals.UICustom.DialogBox;
using CydaTraAgent.Shortcuts;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace CydaTraAgent.MountPoints
{
	public class StorageMountPoint : IDatasetManagerDelegate
	{
		public	Thread		DokanThread
		{
			get
			{
				lock (_Lock)
					return _DokanThread;
			}
			private set
			{
				lock (_Lock)
					_DokanThread = value;
			}
		}
		public StorageShortcut	StorageShortcut
		{
			get
			{
				lock (_Lock)
					return _StorageShortcut;
			}
			private set
			{
				lock (_Lock)
					_StorageShortcut = value;
			}
		}
		public	bool		IsActive
		{
			get
			{
				lock (_Lock)
					return _IsActive;
			}
			private set
			{
				lock (_Lock)
				{
					_IsActive = value;
					// Every change of active state is copied to the shortcut's IsMounted, so
					// StorageShortcut must be set before IsActive is first assigned.
					StorageShortcut.IsMounted = value;
				}
			}
		}
		public char			DriveLetter
		{
			get
			{
				lock (_Lock)
					return _DriveLetter;
			}
			private set
			{
				lock (_Lock)
					_DriveLetter = value;
			}
		}
		public string		MountPoint  { get { lock(_Lock) return _MountPointOptions.MountPoint; } }
		public string		VolumeLabel { get { lock(_Lock) return _MountPointOptions.VolumeLabel; } }
		
		public	string		TempFolder
		{
			get
			{
				lock (_Lock)
					return _TempFolder;
			}
			private set
			{
				lock (_Lock)
					_TempFolder = value;
			}
		}
		
		Dokan.DokanOptions			_MountPointOptions;
		StorageMountPointOperation	_MountPointOperation;
		
		public Action<StorageMountPoint, int> OnMountError = null;

		Thread						_DokanThread;
		StorageShortcut				_StorageShortcut;
		
		public bool					_IsActive = false;
		char						_DriveLetter;
		string						_TempFolder;

		object						_Lock = new object();
		
		/// <summary>
		/// The options are built once here, and MountPoint stays unset until a mount is requested.
		/// </summary>
		public StorageMountPoint(StorageShortcut storageShortcut)
		{
			var mountPointOptions = new Dokan.DokanOptions();

			StorageShortcut = storageShortcut;

			mountPointOptions.VolumeLabel		= StorageShortcut.Label;
			mountPointOptions.FileSystemName	= "cydaTraFS";
			mountPointOptions.Version			= 600;
			mountPointOptions.RemovableDrive	= true;
			mountPointOptions.ThreadCount		= 0;

			_MountPointOptions	 = mountPointOptions;
			_MountPointOperation = new StorageMountPointOperation(this);
		}

		public void MountOnDriveLetter(char driveLetter)
		{
			lock (_Lock)
			{
				if (IsActive)
				{
					Stef.Error(VolumeLabel + " is already mounted...");
					
					return;
				}

				// The active flag is set before any other step, so a second call while this one is
				// still running returns at the check above.
				IsActive = true;

				DriveLetter = driveLetter;
				// For example, driveLetter 'E' gives the mount point "E:".
				_MountPointOptions.MountPoint = DriveLetter + ":";

				// This must follow the DriveLetter assignment because the folder name ends in
				// "_on_" plus _DriveLetter, for example "..._on_E".
				_CreateTempFolder();

                // The operation object gets the temp folder before the worker thread starts
                // DokanMain with it.
                _MountPointOperation.TempFolder = TempFolder;

				_DokanThread = new Thread(_DokanMainWorker);
	
				_DokanThread.Start();
				
				// Explorer opens "E:" after a fixed 60 ms pause, whether or not DokanMain has
				// mounted the drive by then.
				Thread.Sleep(60);
				
				Process.Start("explorer.exe", _MountPointOptions.MountPoint);
			}
		}
		/// <summary>
		/// The two Dokan return statuses are only logged, and cleanup runs whatever they report.
		/// </summary>
		public void Unmount()
		{
			lock (_Lock)
			{
				Stef.Log("DokanUnmount             return status: " + Dokan.DokanNet.DokanUnmount(DriveLetter));
				Stef.Log("DokanRemoveMountPoint    return status: " + Dokan.DokanNet.DokanRemoveMountPoint(_MountPointOptions.MountPoint));
				
				_Cleanup();
			}
		}
		
		/// <summary>
		/// Called from Unmount and from the worker thread, and the worker calls it only while still
		/// active. Deleting the temp folder comes last, after the mount fields are cleared.
		/// </summary>
		void _Cleanup()
		{
			lock (_Lock)
			{
				_DokanThread					= null;
				_MountPointOperation.TempFolder	= null;
				_MountPointOptions.MountPoint	= null;
				DriveLetter						= '\0';

				IsActive						= false;

				_DeleteTempFolder();
			}
		}
		
		void _CreateTempFolder()
		{
			lock (_Lock)
				if (TempFolder == null)
				{
					try
					{
						// TempFolder is assigned before CreateDirectory, so a failed create leaves
						// the path set, and later calls skip creation.
						TempFolder = Config.Instance.tempFolder() + "\\" + VolumeLabel.ToValidFileName("_") + "_on_" + _DriveLetter;
						
						Directory.CreateDirectory(TempFolder);
					}
					catch (Exception e)
					{
						Stef.Error("Could not create the temp folder: " + TempFolder + "\n[" + e.GetType().Name + "] Message: " + e.Message);
					}
				}
		}
		
		void _DeleteTempFolder()
		{
			lock (_Lock)
				if (TempFolder != null)
				{
					try
					{
						// On failure TempFolder keeps its path, so the next mount reuses that
						// folder rather than creating a new one.
						Directory.Delete(TempFolder, true);
						
						TempFolder = null;
					}
					catch (Exception e)
					{
						Stef.Warning("Could not delete the temp folder: " + TempFolder + "\n[" + e.GetType().Name + "] Message: " + e.Message);
					}
				}
		}
		
		void _DokanMainWorker()
		{
			// This call blocks until the drive is unmounted or mounting fails.
			int result = Dokan.DokanNet.DokanMain(_MountPointOptions, _MountPointOperation);
			
			switch (result)
			{
				case Dokan.DokanNet.DOKAN_DRIVE_LETTER_ERROR:
					Stef.Error("Drive letter error");
					break;
				case Dokan.DokanNet.DOKAN_DRIVER_INSTALL_ERROR:
					Stef.Error("Driver install error");
					break;
				case Dokan.DokanNet.DOKAN_MOUNT_ERROR:
					Stef.Error("Mount error");
					break;
				case Dokan.DokanNet.DOKAN_START_ERROR:
					Stef.Error("Start error");
					break;
				case Dokan.DokanNet.DOKAN_ERROR:
					Stef.Error("Unknown error");
					break;
				case Dokan.DokanNet.DOKAN_SUCCESS:
					Stef.Log("Success");
					break;
				default:
					Stef.Error(string.Format("Unknown status: {0}", result));
					break;
			}

			if (result != Dokan.DokanNet.DOKAN_SUCCESS && OnMountError != null)
			{	try
				{
					// Exceptions from the callback are caught and logged so the worker still
					// reaches cleanup.
					OnMountError(this, result);
				}
				catch (Exception e)
				{
					Stef.Error("[" + e.GetType() + "] occured while trying to call 'OnMountError()'\nmessage: " + e.Message);
				}
			}
			
			// If Unmount has already run _Cleanup, IsActive is false and cleanup is not repeated.
			if (IsActive)
				_Cleanup();
		}
		
		#region - IDatasetManagerDelegate
		public virtual void DatasetManagerUpdateDidStart(DatasetManager datasetManager, Notification notification)
		{
		}
		public virtual void DatasetManagerUpdateInProgress(DatasetManager datasetManager, Notification notification)
		{
		}
		public virtual void DatasetManagerUpdateDidEnd(DatasetManager datasetManager, Notification notification)
		{
		}
		/// <summary>
		/// Shows at most one error dialog for each sending item within a burst of failures. Items
		/// are compared with ==, and a repeat returns before any dialog is shown.
		/// </summary>
		public virtual void DatasetManagerUpdateDidFailWithError(Externals.Datasets.BaseClasses.DatasetManager datasetManager, ErrorObject error, Notification notification)
		{
			StorageItem theItem;

			lock (_Lock)
			{
				theItem = notification.sender().convertToType<StorageItem>();

				foreach (var item in _ItemsHavingReportedError)
					if (theItem == item)
						return;

				_ItemsHavingReportedError.Add(theItem);
				
				// Each newly reported item restarts the 100 ms window, so the list clears only 100
				// ms after the last new item.
				_StartErrorReportingWaitTimer();
				
				DialogBoxWindow.ShowDialogBoxError(DevKit.L10N.Localized.String("DatasetManagerDelegateUpdateFailed"), error.message(), null);
			}
		}
		
		List<StorageItem>			_Unsafe_ItemsHavingReportedError = new List<StorageItem>();
		List<StorageItem>			_ItemsHavingReportedError
		{
			get
			{
				lock (_Lock)
					return _Unsafe_ItemsHavingReportedError;
			}
		}
		Timer						_ErrorReportingWaitTimer;
		void _StartErrorReportingWaitTimer()
		{
			lock (_Lock)
			{
				if (_ErrorReportingWaitTimer != null)
					_ErrorReportingWaitTimer.Dispose();
				
				// A due time of 100 ms and an infinite period make the timer fire once. It then
				// disposes itself and forgets every reported item.
				_ErrorReportingWaitTimer = new Timer((object o) =>
																																									{
																																										lock (_Lock)
																																										{
																																											_ErrorReportingWaitTimer.Dispose();
																																											
																																											_ItemsHavingReportedError.Clear();
																																										}
																																									}, null, 100, Timeout.Infinite);
			}
		}
		#endregion
	}
}
