using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace PelvoNo.Models
{
    /// <summary>
    /// Row model for a listed archive; Size is a preformatted string, not a byte count.
    /// </summary>
    public class PstFile : ObservableObject
    {
        public string FileName { get; set; } // Name of the PST file
        public string FilePath { get; internal set; } // Full path to the PST file
        public string Size { get; internal set; }
        public DateTime LastModifiedDate { get; internal set; } // Last modified date of the file
        private bool isChecked;
        public bool IsChecked { get => isChecked; internal set => SetProperty(ref isChecked, value); } // Indicates if the file is selected
    }
}
