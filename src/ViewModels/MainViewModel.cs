/*
 * Collects PST files into the PstFiles list, either from a multi-select file picker or from a scan
 * of one folder. Each path is added only once, with a size label and last-write time. Rows can be
 * removed when checked or all cleared, and setting IsSelected pushes its value to every row's
 * IsChecked. Bindable properties hold a destination folder, a split unit (GB by default),
 * demo/running/cancelled flags and a status text. A static Instance with a name-to-UserControl map
 * lets views register themselves and be fetched by name, and three commands open fixed web pages.
 */
using Avalonia.Controls;
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PelvoNo.Models;
using Avalonia.Platform.Storage;
using Avalonia.Controls.ApplicationLifetimes;

namespace CalneMex.ViewModels
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the views that MainView registers; it exists before any window is made.
        /// </summary>
        public static MainViewModel Instance { get; } = new MainViewModel();

        private readonly Dictionary<string, UserControl> userControls = new Dictionary<string, UserControl>();

        public void RegisterUserControl(string name, UserControl control)
        {
            // The indexer set replaces any control already registered under the same name rather
            // than throwing.
            userControls[name] = control;
        }

        public UserControl GetUserControl(string name)
        {
            // An unregistered name throws KeyNotFoundException, so views must be registered before
            // they are looked up.
            return userControls[name];
        }

        [ObservableProperty]
        private string attachmentFileName = "Extract Progress...";

        [ObservableProperty]
        private string pstPath;

        [ObservableProperty]
        private string destinationPath;

        public ObservableCollection<PstFile> PstFiles { get; set; } = new ObservableCollection<PstFile>();

        public ObservableCollection<string> SplitUnit { get; set; }

        [ObservableProperty]
        private string selectedUnit;

        [ObservableProperty]
        private string exportCompleted;

        /// <summary>
        /// Starts true, so the view model begins in demo mode.
        /// </summary>
        [ObservableProperty]
        private bool isDemo = true;

        [ObservableProperty]
        private bool isRunning;

        [ObservableProperty]
        private bool isCancelled;

        public MainViewModel()
        {

            // "GB" is listed first, so the FirstOrDefault below makes it the default selected
            // unit.
            SplitUnit = new ObservableCollection<string>
        {
            "GB","MB"
        };
            SelectedUnit = SplitUnit.FirstOrDefault();
        }

        [RelayCommand]
        public async void OpenFile()
        {
            // MainWindow is only available under a classic desktop lifetime; under any other
            // lifetime window is null and the command does nothing.
            var window = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            if (window != null)
            {
                var storageProvider = window.StorageProvider;
                var openOptions = new FilePickerOpenOptions
                {
                    Title = "Open PST File",
                    AllowMultiple = true,
                    FileTypeFilter = new[]
                    {
                    new FilePickerFileType("PST Files")
                    {
                        Patterns = new[] { "*.pst" }
                    }
                }
                };

                // Open file picker dialog
                var result = await storageProvider.OpenFilePickerAsync(openOptions);
                // Check if the result contains any files
                if (result.Count >= 1)
                {
                    foreach(var file in result)
                    {
                        // PstPath is overwritten on each pass, so after several picks it holds the
                        // last file's path.
                        PstPath = file.Path.LocalPath;
                        AddFileToDataGrid(PstPath);
                    }
                 
                }
            }
        }

        [RelayCommand]
        public async void BrowseFolder()
        {
            var window = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            if (window != null)
            {
                var storageProvider = window.StorageProvider;

                var folderOptions = new FolderPickerOpenOptions
                {
                    Title = "Select Folder Containing PST Files",
                    AllowMultiple = false
                };

                // Open the folder picker dialog
                var result = await storageProvider.OpenFolderPickerAsync(folderOptions);

                // An empty result means the picker was dismissed, and then nothing is loaded.
                if (result != null && result.Any())
                {
                    // Get the selected folder path
                    var selectedFolderPath = result.First().Path.LocalPath;

                    // Load PST files from the selected folder
                    LoadPstFilesFromFolder(selectedFolderPath);
                }
            }
        }
        private void LoadPstFilesFromFolder(string folderPath)
        {
            // Get all .pst files from the folder
            var pstFiles = Directory.EnumerateFiles(folderPath, "*.pst", SearchOption.TopDirectoryOnly);

            // Add PST files to the collection for further processing
            foreach (var pstFile in pstFiles)
            {
                AddFileToDataGrid(pstFile);
            }
        }

        public void AddFileToDataGrid(string pstPath)
        {
            // Null and empty paths are skipped, and duplicates are found by exact string
            // comparison, so the same file reached through a differently cased path is added
            // again.
            if (!string.IsNullOrEmpty(pstPath) && !PstFiles.Any(p => p.FilePath == pstPath))
            {
                // Add PST file to DataGrid
                PstFiles.Add(new PstFile
                {
                    FilePath = pstPath,  // Store the full path
                    FileName = Path.GetFileName(pstPath),      // Extract file name
                    Size = GetFileSize(pstPath),
                    LastModifiedDate = GetLastModifiedDate(pstPath)
                });
            }
        }

        [RelayCommand]
        public void DeleteCheckedFiles()
        {
            // The checked rows are copied into a list first, because removing items from PstFiles
            // while the Where query still enumerates it would throw InvalidOperationException.
            var checkedFiles = PstFiles.Where(p => p.IsChecked).ToList(); // Gather checked items

            foreach (var file in checkedFiles)
            {
                PstFiles.Remove(file); // Remove each checked file
            }
        }



        [RelayCommand]
        public void ClearDataGridFiles()
        {
            PstFiles.Clear();
        }

        public string GetFileSize(string pstPath)
        {
            // FileInfo.Length throws FileNotFoundException if the file no longer exists when its
            // row is built.
            var fileInfo = new FileInfo(pstPath);
            long fileSize = fileInfo.Length;

            // Thresholds are binary (2^30, 2^20, 2^10) and integer division truncates, e.g.
            // 1,610,612,736 bytes gives "1 GB" and 1,023 bytes gives "1023 Bytes".
            if (fileSize >= (1073741824)) { return $"{fileSize / 1073741824} GB"; }
            if (fileSize >= (1048576)) { return $"{fileSize / 1048576} MB"; }
            if (fileSize >= (1024)) { return $"{fileSize / 1024} KB"; }
            else
                return $"{fileSize} Bytes";
        }

        public DateTime GetLastModifiedDate(string path)
        {
            var fileInfo = new FileInfo(path);
            // LastWriteTime is reported in local time.
            return fileInfo.LastWriteTime;
        }
        
        [RelayCommand]
        public async void DestinationPathFolder()
        {
            OpenFolderDialog dialog = new Avalonia.Controls.OpenFolderDialog();

                // Show the dialog and get the result
                string? folderPath = await dialog.ShowAsync((Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)!.MainWindow!);  // Null indicates no folder selected

                // ShowAsync returns null when the dialog is cancelled, so DestinationPath keeps
                // its earlier value.
                if (!string.IsNullOrEmpty(folderPath))
                {
                    DestinationPath = folderPath;
                }
        }

        [ObservableProperty]
        private bool isSelected;

        // Respond to the IsSelected changes and update all checkboxes in PstFiles
        partial void OnIsSelectedChanged(bool value)
        {
            // Only rows already in the list are changed; rows added later keep their own IsChecked
            // value.
            foreach (var item in PstFiles)
            {
                item.IsChecked = value; // Update each PstFile's IsChecked property
            }

            // Notify UI about the change in PstFiles collection
            OnPropertyChanged(nameof(PstFiles));
        }

        [RelayCommand]
        public void SoftwareGuideCommand()
        {
            // Open the browsers in default browser
            var url = "https://www.vendor.example/pst-attachment-extractor/how-it-works.php";

            try
            {
                // UseShellExecute must be true so the URL is handed to the OS shell and opens in
                // the default browser instead of being run as an executable.
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {       
            }
        }

        [RelayCommand]
        public void BuyNowCommand()
        {
            // Open the browsers in default browser
            var url = "https://www.vendor.example/pst-attachment-extractor/purchase.php";

            // Any exception from starting the browser is caught, so the command returns without
            // throwing.
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {                
            }
        }

        [RelayCommand]
        public void FeedBackCommand() 
        {
            // Open the browsere in default browser
            var url = "https://www.vendor.example/feedback.php";

            // Works the same way as the two commands above: shell execute opens the URL, and any
            // exception is caught.
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
            }
        }
    }

}
