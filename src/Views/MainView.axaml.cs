/*
 * Drives the attachment export from the main screen. The export button checks that files are
 * ticked and a destination is set, and in demo mode asks for confirmation in a dialog. It then
 * awaits ExtractAttachments, which opens each ticked PST archive with Aspose.Email and passes its
 * folders to ExtractAttachmentsFromFolder. That method saves non-inline attachments on a
 * background thread and recurses into subfolders. The fields LogFilePath, cts and failedFiles
 * carry state between these calls: the log path and token source are set when an export starts,
 * and the failure count is reset during extraction and read afterward. The other handlers open
 * licensing and about dialogs or request cancellation.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using CalneMex.ViewModels;
using System;
using CommunityToolkit.Mvvm.Input;
using System.Threading.Tasks;
using CalneMex.Helpers;
using CalneMex.AppUtilities;
using PelvoNo.Models;
using System.Collections.Generic;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using System.IO;
using Avalonia.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Aspose.Email;
using Avalonia.Platform.Storage;
using Avalonia.Input.Platform;

namespace CalneMex.Views
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Set by ExportBtn_Click before extraction starts. Every log write in the extraction
        /// methods appends to this path, so it must be set first.
        /// </summary>
        private string LogFilePath;
        /// <summary>
        /// Replaced by a new source on each export click, and CancelBtn_Click cancels whichever one
        /// is current.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// Counts archives whose processing threw an error other than cancellation during the
        /// latest run.
        /// </summary>
        private int failedFiles;
        public MainView()
        {
            InitializeComponent();
            // Registers the three licensing views with the shared view model under string keys, so
            // it can show them by name.
            MainViewModel.Instance.RegisterUserControl("HowToActivate", new HowToActivateView());
            MainViewModel.Instance.RegisterUserControl("BasicLicense", new BasicLicenseView());
            MainViewModel.Instance.RegisterUserControl("EnterpriseLicense", new EnterpriseLicenseView());
        }
        #region Use For Checked to file

        /// <summary>
        /// Copies the checkbox state onto the PstFile bound to that row, and a null (indeterminate)
        /// state counts as unchecked. Nothing happens unless the view's data context is a
        /// MainViewModel.
        /// </summary>
        private void CheckBox_Checked(object? sender, RoutedEventArgs e)
        {
            if (DataContext is MainViewModel viewModel)
            {
                if (sender is CheckBox checkBox && checkBox.DataContext is PstFile file)
                {
                    file.IsChecked = checkBox.IsChecked ?? false;
                }
            }
        }
        #endregion
        #region Use For Export Attachments
        private async void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as MainViewModel;
            if (viewModel != null)
            {
                cts = new CancellationTokenSource();
                // The ticked files are captured once here, so the count in the final message
                // matches the list that was processed.
                var checkedFiles = viewModel.PstFiles.Where(f => f.IsChecked).ToList();

                if (!checkedFiles.Any())
                {
                    await MessageBox.ShowAsync(
                    (Window)this.VisualRoot,
                    $"Please select a file from the list to extract attachments.",
                    "Message",
                    buttonType: MessageBox.MessageBoxButton.OK);
                    return;
                }

                if (string.IsNullOrEmpty(viewModel.DestinationPath))
                {
                    await MessageBox.ShowAsync(
                    (Window)this.VisualRoot,
                   $"Please select a destination path to store attachments.",
                   "Message",
                   buttonType: MessageBox.MessageBoxButton.OK);
                    return;
                }
                // Everything, including the log, goes under a "NordeLix" folder inside the chosen
                // destination.
                Directory.CreateDirectory($"{viewModel.DestinationPath}/NordeLix");
                // The log name embeds the current long time string with colons and slashes
                // removed. Each write opens the file in append mode, so two exports started within
                // the same second share one log.
                LogFilePath = $"{viewModel.DestinationPath}/NordeLix/logs ("+$"{DateTime.Now.ToLongTimeString().Replace(":", "").Replace("/", "")}"+" ).log";
                // In demo mode a notification dialog must be confirmed. Cancel, or any result
                // other than Ok, ends the export before anything is extracted.
                if (viewModel.IsDemo)
                {
                    var notificationWindow = new NotificationWindow(viewModel);
                    await notificationWindow.ShowDialog((Window)this.VisualRoot);
                    if (notificationWindow.Result == CalneMex.Helpers.Enums.DialogResult.Cancel)
                    {
                        return;
                    }
                    else if (notificationWindow.Result == CalneMex.Helpers.Enums.DialogResult.Ok)
                    {
                        viewModel.IsDemo = true;
                    }
                    else
                    {
                        return;
                    }
                }

                viewModel.IsRunning = true;
                viewModel.IsCancelled = false;
                // Both options are read once here, and an unset (null) checkbox counts as off.
                bool maintainHierarchy = FolderHierarchy.IsChecked ?? false;
                bool emailFolder = EmailFolder.IsChecked ?? false;
                // ExtractAttachments does not rethrow cancellation. It sets IsCancelled instead,
                // and the next line tests that flag.
                await ExtractAttachments(checkedFiles, viewModel, maintainHierarchy, emailFolder, cts.Token);
                if (viewModel.IsCancelled)
                {
                    viewModel.AttachmentFileName = $"Process Cancelled!";
                    viewModel.ExportCompleted = "Process cancelled by user.";
                    await MessageBox.ShowAsync(
                   (Window)this.VisualRoot,
                  "Process cancelled by user.",
                  "Message",
                  buttonType: MessageBox.MessageBoxButton.OK);
                }
                else
                {
                    using (StreamWriter writer = new StreamWriter(LogFilePath, true))
                    {
                        writer.WriteLine($@"{DateTime.Now}:: [ Export Completed! ]");
                    }
                    // Fills the bar to its maximum, however many steps were counted.
                    ExtractProgressBar.Value = ExtractProgressBar.Maximum;
                    viewModel.AttachmentFileName = $"Export Completed!";
                    // This is the number of archives selected, less those that could not be
                    // processed; those are named in the log.
                    viewModel.ExportCompleted = $"Total File(s) Extracted: {checkedFiles.Count - failedFiles}";

                    // Both the text and the title depend on whether any archive failed.
                    await MessageBox.ShowAsync(
                   (Window)this.VisualRoot,
                  failedFiles == 0 ? "Your Data Has Been Exported Successfully At The Specified Location Inside The Folder Named 'NordeLix'." : $"{failedFiles} File(s) Could Not Be Extracted. See The Log Inside The Folder Named 'NordeLix'.",
                  failedFiles == 0 ? "Success" : "Message",
                  buttonType: MessageBox.MessageBoxButton.OK);
                }

                // Reached in both the cancelled and the completed branch, so the running flag is
                // cleared either way.
                viewModel.IsRunning = false;
            }
        }
        /// <summary>
        /// Processes the archives in list order. Each archive gets a folder named after its file
        /// name without extension, under the output folder, so D:/out/Mail.pst is written to a Mail
        /// folder there. The file is opened with FileShare.None, so an archive held open elsewhere
        /// throws and is counted as failed. Extraction starts at the root folder's direct child
        /// folders, and each one is walked recursively.
        /// </summary>
        public async Task ExtractAttachments(List<PstFile> checkedFiles, MainViewModel viewModel, bool maintainHierarchy, bool emailFolder, CancellationToken cancellationToken)
        {
            string basePath = Path.Combine(viewModel.DestinationPath, "NordeLix");
            // Reset here so the count covers only this run.
            failedFiles = 0;
            foreach (var f in checkedFiles)
            {
                try
                {
                    string attachmentDestPath = Path.Combine(basePath, Path.GetFileNameWithoutExtension(f.FilePath));
                    Directory.CreateDirectory(attachmentDestPath);
                    using (FileStream srcStream = new FileStream(f.FilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    using (PersonalStorage srcPST = PersonalStorage.FromStream(srcStream))
                    {
                        viewModel.ExportCompleted = $"Processing: {Path.GetFileName(f.FilePath)}";
                        using (StreamWriter writer = new StreamWriter(LogFilePath, true))
                        {
                            writer.WriteLine($@"{DateTime.Now}:: [ Processing: {Path.GetFileName(f.FilePath)} ]");
                        }
                        foreach (var srcFolder in srcPST.RootFolder.EnumerateFolders())
                        {

                            await ExtractAttachmentsFromFolder(srcFolder, viewModel, attachmentDestPath, maintainHierarchy, emailFolder, cancellationToken);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // A cancellation raised at any depth of the folder recursion lands here. It is
                    // logged and flagged on the view model, and the return skips every remaining
                    // archive.
                    using (StreamWriter writer = new StreamWriter(LogFilePath, true))
                    {
                        writer.WriteLine($@"{DateTime.Now}:: [ Cancelled By User! ]");
                    }
                    viewModel.IsCancelled = true;
                    return;
                }
                catch (Exception ex)
                {
                    // An error that is not a cancellation shows its message and is counted and
                    // logged. The loop then goes on to the next archive.
                    viewModel.ExportCompleted = ex.Message;
                    failedFiles++;
                    using (StreamWriter writer = new StreamWriter(LogFilePath, true))
                    {
                        writer.WriteLine($@"{DateTime.Now}:: [ Failed: {Path.GetFileName(f.FilePath)}, Error : {ex.Message} ]");
                    }
                }
            }
        }
        /// <summary>
        /// Exports one folder, then its subfolders depth-first. The UI thread resets the progress
        /// bar first, and the message loop then runs on a thread-pool thread. The counters count
        /// and failed are local to this call, so the demo cap of 20 and the summary line apply to
        /// this folder only.
        /// </summary>
        private async Task ExtractAttachmentsFromFolder(FolderInfo srcFolder, MainViewModel viewModel, string basePath, bool maintainHierarchy, bool emailFolder, CancellationToken cancellationToken)
        {
            int count = 0;
            int failed = 0;
            string currentPath = maintainHierarchy ? Path.Combine(basePath, ToPathSegment(srcFolder.DisplayName)) : basePath;
            using (StreamWriter writer = new StreamWriter(LogFilePath, true))
            {
                writer.WriteLine($@"{DateTime.Now}:: [ Extracting Attachments From: {srcFolder.DisplayName} ]");
            }
            // Awaited so the bar's maximum and zero value are in place before any background
            // increment is queued.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                viewModel.AttachmentFileName = $"Extracting Attachments From: {srcFolder.DisplayName}";
                // In demo mode the bar is sized for the 20-attachment cap. Otherwise it is sized
                // by the folder's item count, and the message loop adds one step per message.
                ExtractProgressBar.Maximum = viewModel.IsDemo ? 20 : srcFolder.ContentCount;
                ExtractProgressBar.Value = 0;
            });
            await Task.Run(() =>
            {
                foreach (MapiMessage message in srcFolder.EnumerateMapiMessages())

                {
                    try
                    {
                        // The return leaves the whole lambda and ends this folder's message loop
                        // once 20 attachments have been saved in demo mode. Subfolders are still
                        // visited afterward.
                        if (viewModel.IsDemo && count >= 20)
                        {
                            return;
                        }
                        // Checked once per message, so a cancel takes effect before the next
                        // message and does not interrupt the attachments of the current one.
                        if (cancellationToken.IsCancellationRequested)
                            cancellationToken.ThrowIfCancellationRequested();
                        var folderName = message.Subject;
                        // The per-message folder name is the subject made path-safe and cut to 50
                        // characters, with trailing spaces removed, so a 60-character subject
                        // keeps its first 50. An empty subject uses a fixed placeholder.
                        if (string.IsNullOrEmpty(folderName)) folderName = "(no subject)";
                        else
                        {
                            folderName = ToPathSegment(folderName);
                            folderName = folderName.Substring(0, Math.Min(50, folderName.Length)).TrimEnd(' ');
                        }
                        var attachmentPath = currentPath;
                        // True only when the message has at least one non-inline attachment.
                        // Messages without one never get a per-message folder.
                        var isAttachment = message.Attachments.Any(a => !a.IsInline);
                        if (emailFolder && isAttachment)
                        {
                            attachmentPath = Path.Combine(currentPath, folderName);
                        }
                        // Runs even for messages with nothing to save, so the folder's own
                        // directory exists after its first message.
                        Directory.CreateDirectory(attachmentPath);
                        if (isAttachment)
                        {
                            foreach (var attachment in message.Attachments)
                            {
                                try
                                {
                                    // The break ends only this message's attachment loop. The
                                    // check at the top of the message loop then returns on the
                                    // next message.
                                    if (viewModel.IsDemo && count >= 20)
                                    {
                                        break;
                                    }
                                    // Attachments with no long file name are skipped without being
                                    // counted or logged.
                                    if (!attachment.IsInline && !string.IsNullOrEmpty(attachment.LongFileName))
                                    {
                                        var attachmentFileName = ToPathSegment(attachment.LongFileName);
                                        // FileMode.Create would overwrite an existing file, so the
                                        // path first passes through AppendFileNumberIfExists,
                                        // which picks a free numbered name when one with the same
                                        // name already exists.
                                        using (FileStream fileStream = new FileStream(AppendFileNumberIfExists(Path.Combine(attachmentPath, attachmentFileName), Path.GetExtension(attachmentFileName)), FileMode.Create, FileAccess.Write))
                                        {
                                            attachment.Save(fileStream);
                                            count++;
                                            // The UI update is queued without waiting, so the
                                            // background loop keeps going. It runs later with the
                                            // message and attachment captured here.
                                            _ = Dispatcher.UIThread.InvokeAsync(() =>
                                            {
                                                viewModel.AttachmentFileName = $"Extracting: {srcFolder.DisplayName}/ {message.Subject}/ {attachment.FileName}";
                                                ExtractProgressBar.Value++;
                                            });

                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed attachment is counted and logged, with the current
                                    // success count as its index, and the loop moves on to the
                                    // next attachment.
                                    failed++;
                                    using (StreamWriter writer = new StreamWriter(LogFilePath, true))
                                    {
                                        writer.WriteLine($@"{DateTime.Now}::  Folder : {srcFolder.DisplayName}, Message Subject: {message.Subject}, Message Index: {count.ToString()}, Attachment: {attachment.LongFileName}, Error : {ex.Message}");
                                    }
                                }
                            }
                        }
                        // Outside demo mode the bar advances once more per message, on top of the
                        // one step per saved attachment.
                        if (!viewModel.IsDemo)
                        {
                            _ = Dispatcher.UIThread.InvokeAsync(() =>
                            {
                                viewModel.AttachmentFileName = $"Extracting: {srcFolder.DisplayName}/ {message.Subject}";
                                ExtractProgressBar.Value++;
                            });
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Thrown from the catch so that the catch-all below does not swallow it.
                        // It leaves Task.Run, surfaces at the await, and passes up through the
                        // recursion to ExtractAttachments.
                        throw new OperationCanceledException();

                    }
                    catch (Exception ex)
                    {
                        // Other per-message errors are logged but not added to failed, and
                        // processing continues with the next message.
                        using (StreamWriter writer = new StreamWriter(LogFilePath, true))
                        {
                            writer.WriteLine($@"{DateTime.Now}::  Folder : {srcFolder.DisplayName}, Message Subject: {message.Subject}, Message Index: {count.ToString()}, Error : {ex.Message}");
                        }
                    }
                }
            });
            using (StreamWriter writer = new StreamWriter(LogFilePath, true))
            {
                // Summary for this folder alone, written after its messages and before any
                // subfolder.
                writer.WriteLine($@"{DateTime.Now}::  Folder : {srcFolder.DisplayName}, Items: Exported Successfuly = {count.ToString()}, Failed = {failed.ToString()}");
            }
            foreach (var subFolder in srcFolder.EnumerateFolders())
            {
                // Subfolders get this folder's own path as their base, and each one then appends
                // its own name in currentPath. For example, Inbox/Work maps to basePath/Inbox/Work.
                // Without the hierarchy option, every folder writes into the same basePath.
                string subFolderPath = maintainHierarchy ? Path.Combine(basePath, ToPathSegment(srcFolder.DisplayName)) : basePath;
                await ExtractAttachmentsFromFolder(subFolder, viewModel, subFolderPath, maintainHierarchy, emailFolder, cancellationToken);
            }
        }
        /// <summary>
        /// Turns a display name into a single path component. Each character that is invalid in a
        /// file name on the current platform becomes an underscore, as do both kinds of slash, and
        /// the names . and .. become _ and __. On Windows, "Q1: plan?" becomes "Q1_ plan_".
        /// </summary>
        private static string ToPathSegment(string name)
        {
            var segment = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
            segment = segment.Replace('\\', '_').Replace('/', '_');
            if (segment == "." || segment == "..")
            {
                segment = segment.Replace('.', '_');
            }
            return segment;
        }
        /// <summary>
        /// Returns the path unchanged if no file exists there, and otherwise counts up to the first
        /// unused name. For report.pdf it tries "report (1).pdf", then "report (2).pdf". A name
        /// that already ends in a bracketed number continues from that number with no space, so
        /// "report(3).pdf" gives "report(4).pdf".
        /// </summary>
        private string AppendFileNumberIfExists(string file, string ext)
        {
            if (File.Exists(file))
            {
                var parent = Path.GetDirectoryName(file);
                var name = Path.GetFileNameWithoutExtension(file);
                var extension = string.IsNullOrEmpty(ext) ? Path.GetExtension(file) : ext;

                var result = 0;

                Regex regex = new Regex(@"\(([0-9]+)\)$");
                Match match = regex.Match(name);
                string separator = " ";
                if (match.Success)
                {
                    separator = string.Empty;
                    string v = match.Groups[1].Captures[0].Value;
                    result = int.Parse(v);
                    name = name.Replace("(" + v + ")", "");
                }

                do
                {
                    result++;
                    file = Path.Combine(parent, $"{name}{separator}({result}){extension}");
                } while (File.Exists(file));
            }
            return file;
        }
        #endregion

        /// <summary>
        /// Copies the window's licence-based demo flag into the view model once the control has
        /// loaded. The export handler and the folder export read that flag later.
        /// </summary>
        private void UserControl_Loaded(object? sender, RoutedEventArgs e)
        {
            if (VisualRoot is MainWindow mainWindow)
            {
                if (DataContext is MainViewModel model)
                {
                    model.IsDemo = mainWindow.IsDemo;
                }
            }
        }

        /// <summary>
        /// Opens the activation dialog with the window's tlli. On Ok the window is marked with Exit
        /// and closed.
        /// </summary>
        private async void ActivateBtn_Click(object? sender, RoutedEventArgs e)
        {
            if (VisualRoot is MainWindow mainWindow)
            {
                var activate = new ActivateWindow(mainWindow.tlli);
                await activate.ShowDialog(mainWindow);
                if (activate.Result == CalneMex.Helpers.Enums.DialogResult.Ok)
                {
                    mainWindow.Exit = true;
                    mainWindow.Close();
                }
            }
        }
        /// <summary>
        /// Shown without awaiting, so the handler returns at once.
        /// </summary>
        private void AboutBtn_Click(object? sender, RoutedEventArgs e)
        {
            var about = new AboutWindow();
            _ = about.ShowDialog((Window)this.VisualRoot);
        }

        /// <summary>
        /// On Ok this offline variant only sets Exit and leaves the window open.
        /// </summary>
        private async void OffilineActivationBtn_Click(object? sender, RoutedEventArgs e)
        {
            if (VisualRoot is MainWindow mainWindow)
            {
                var activate = new OfflineLicenseWindow(mainWindow.tlli);
                await activate.ShowDialog(mainWindow);
                if (activate.Result == CalneMex.Helpers.Enums.DialogResult.Ok)
                {
                    mainWindow.Exit = true;
                }
            }

        }
        /// <summary>
        /// Signals the current token source, and the extraction sees it at its next per-message
        /// check.
        /// </summary>
        private void CancelBtn_Click(object? sender, RoutedEventArgs e)
        {
            cts.Cancel();
        }
    }
}
