/*
 * Shows the installer's progress window while MobileDeviceInstaller runs on a worker thread and
 * reports back through the public setters and WebClient callbacks. Every UI change is queued
 * through Dispatcher.BeginInvoke, so these methods can be called from any thread. Command-line
 * flags choose the path: in silent mode the window is hidden and installation starts at once.
 * Otherwise installation waits until the window has rendered. Closing relaunches the companion
 * apps that the installer flagged, then ends the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace obviVex
{
	/// <summary>
	/// Interaktionslogik für "MainWindow.xaml"
	/// </summary>
	public partial class MainWindow : ViewKit.Window
	{
		// Arguments
		private bool _forceInstall;
		private bool _forceUpdate;
		private bool _silent;

		private MobileDeviceInstaller _mdInstaller;

		public MainWindow()
		{
			// This runs before InitializeComponent. It still works because the setters only queue
			// updates, and those run after the constructor, once the named elements exist.
			SetTitleAndMessage(DevKit.L10N.Localized.String("LookingForLatestAppleMobileDeviceComponents"), DevKit.L10N.Localized.String("PleaseWait"));
			SetProgressBarIndeterminate(true);
			Dispatcher.BeginInvoke(new Action(() =>
			{
				closeButton.Content = DevKit.L10N.Localized.String("CloseButton");
			}));

			InitializeComponent();

			var args = Environment.GetCommandLineArgs();
			_forceInstall = args.Contains("force");
			_forceUpdate = args.Contains("update");
			_silent = args.Contains("silent");

			// In silent mode the user sees no window. In normal mode, waiting for ContentRendered
			// lets the window appear before any work starts.
			if (_silent)
			{
				Hide();
				LaunchInstallation();
			}
			else
				ContentRendered += OnContentRendered;
		}

		public void InstallationFinished()
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				progressbar.Visibility = Visibility.Hidden;
				closeButton.Visibility = Visibility.Visible;
			}));
		}

		/// <summary>
		/// _mdInstaller stays null until the worker thread has built it. In that case nothing is
		/// relaunched.
		/// </summary>
		private void CloseApp(object sender, RoutedEventArgs e)
		{
			if (_mdInstaller != null)
			{
				if (_mdInstaller.relaunchcydaTraMini) {
				    // The one-second pause separates the two launches when both flags are set.
				    MobileDeviceInstaller.LaunchcydaTraMini();
                    Thread.Sleep(1000);
				}
				if (_mdInstaller.relaunchcydaTra) {
				    MobileDeviceInstaller.LaunchcydaTra();
				}
			}

			// Force quit
			Environment.Exit(0);
		}

		private void OnContentRendered(object sender, EventArgs e)
		{
			LaunchInstallation();
		}

		private void LaunchInstallation()
		{
			// This is a foreground thread, so on its own it would keep the process alive.
			// _mdInstaller is assigned here but read on the UI thread in CloseApp.
			var thread = new Thread(() =>
			{
				_mdInstaller = new MobileDeviceInstaller(this, _forceInstall, _forceUpdate, _silent);
				_mdInstaller.InstallAppleComponents();
			});

			thread.Start();
		}

		public void SetTitleAndMessage(string title, string message)
		{
			SetTitle(title);
			SetMessage(message);
		}

        /// <summary>
        /// Besides queuing the on-screen update, the text is echoed to the console straight away
        /// with a fixed prefix.
        /// </summary>
        public void SetTitle(string title)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.title.Text = title;
            }));
            
            Console.WriteLine("cydaTra Mobile Device Installer:" + title);
        }
        
        public void SetProgressBarIndeterminate(bool isIndeterminate)
        {
			Dispatcher.BeginInvoke(new Action(() =>
			{
				progressbar.IsIndeterminate = isIndeterminate;
			}));
        }

		public void SetMessage(string message)
		{
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.message.Text = message;
            }));
            
            Console.WriteLine("cydaTra Mobile Device Installer:" + message);
		}

		// WebClient event callbacks
		public void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				double bytesInBytes = e.BytesReceived;
				double totalBytesInBytes = e.TotalBytesToReceive;
				// With 512 of 2048 bytes received this gives 25; when the total is unknown (-1 or 0)
				// the bar is left as it is.
				double percentage = bytesInBytes / totalBytesInBytes * 100;

                // Both byte counts are formatted by MobileDeviceInstaller.BytesToString. The two
                // keys fill placeholders in the localized message.
                var dict = new Dictionary<string, string>() {
                    { "bytes_received", MobileDeviceInstaller.BytesToString(e.BytesReceived) },
                    { "total_bytes", MobileDeviceInstaller.BytesToString(e.TotalBytesToReceive) }
                };
                
				this.message.Text = DevKit.L10N.Localized.String("DownloadedNumberOfBytesReceivedOnTotalBytes", dict);
				if (totalBytesInBytes > 0) progressbar.Value = Math.Truncate(percentage);
			}));
		}

		public void WebClientDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				// Replaces the byte-count text but leaves the progress bar at its last value.
				this.message.Text = DevKit.L10N.Localized.String("DownloadCompleted");
			}));
		}
	}
}
