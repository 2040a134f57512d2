/*
 * End-to-end tests of attachment extraction. Each test builds a main window, adds sample PST
 * files, selects them, sets a fresh temporary destination and presses Extract. Because
 * TLLInterface reports no licence, each run first shows the demo notice, which the helper answers
 * with Continue before it reads the closing message. The assertions cover the folder layout under
 * NordeLix, the numbering of repeated names, the log file, the input checks and cancellation.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using CalneMex.ViewModels;
using CalneMex.Views;
using Xunit;
using static CalneMex.Tests.TestApp;

namespace CalneMex.Tests;

/// <summary>
/// Extract, pressed in the real main window in demo mode, as a user runs it.
/// </summary>
public class ExtractTests
{
    /// <summary>
    /// The three attachment names expected in each outlook.pst folder, in the sorted order that
    /// Files returns.
    /// </summary>
    private static readonly string[] ThreeFiles = ["Blue hills.jpg", "Sunset.jpg", "text file.txt"];

    /// <summary>
    /// A field initializer, so each test instance gets its own empty folder; xUnit creates one
    /// instance per test.
    /// </summary>
    private readonly string destination = Directory.CreateTempSubdirectory("extract").FullName;

    private MainWindow Prepare(out MainViewModel model, params string[] archives)
    {
        var window = OpenMainWindow(out model);
        foreach (var archive in archives)
        {
            model.AddFileToDataGrid(archive);
        }
        // Without IsSelected or a destination, Extract stops with a message instead, as
        // NoCheckedRowOrNoDestinationWritesNothing shows.
        model.IsSelected = true;
        model.DestinationPath = destination;
        return window;
    }

    /// <summary>
    /// Presses Extract, answers the demo notice with Continue and closes the closing message.
    /// </summary>
    private static async Task<string> Extract(MainWindow window)
    {
        Press(window, "Extract");
        // Dialog polls the owner's windows, so this waits until the run reaches the demo notice.
        Press(await Dialog<NotificationWindow>(window), "Continue");
        return await CloseMessage(window);
    }

    /// <summary>
    /// Lists only files, not subfolders, so a folder that holds nothing but per-email subfolders
    /// gives an empty array.
    /// </summary>
    private static string[] Files(string folder)
        => Directory.GetFiles(folder).Select(Path.GetFileName).Order().ToArray()!;

    [AvaloniaFact]
    public async Task ExtractKeepsTheFolderHierarchyAndWritesALog()
    {
        var window = Prepare(out var model, Sample("outlook.pst"));

        var message = await Extract(window);

        Assert.StartsWith("Your Data Has Been Exported Successfully", message);
        // Output lands under NordeLix, then the archive name without its extension, then the PST
        // folder name.
        var archive = Path.Combine(destination, "NordeLix", "outlook");
        Assert.Equal(ThreeFiles, Files(Path.Combine(archive, "Inbox")));
        Assert.Equal(ThreeFiles, Files(Path.Combine(archive, "Sent Items")));
        var log = File.ReadAllText(Directory.GetFiles(Path.Combine(destination, "NordeLix"), "logs (*).log").Single());
        Assert.Contains("Extracting Attachments From: Inbox", log);
        Assert.Contains("Extracting Attachments From: Sent Items", log);
        // The count is per archive: six attachments from one archive give 1, and in the
        // broken-file test one good archive out of two also gives 1.
        Assert.Equal("Total File(s) Extracted: 1", model.ExportCompleted);
        Assert.False(model.IsRunning);
    }

    [AvaloniaFact]
    public async Task CreateFolderForEachEmailPutsTheFilesUnderTheSubject()
    {
        var window = Prepare(out _, Sample("outlook.pst"));
        ((MainView)window.Content!).FindControl<CheckBox>("EmailFolder")!.IsChecked = true;

        await Extract(window);

        var inbox = Path.Combine(destination, "NordeLix", "outlook", "Inbox");
        // With the option checked, nothing sits directly in Inbox; the files move into a folder
        // named after the e-mail's subject.
        Assert.Empty(Directory.GetFiles(inbox));
        Assert.Equal(ThreeFiles, Files(Path.Combine(inbox, "Multiple attachments")));
    }

    [AvaloniaFact]
    public async Task SameNamesInOneFolderAreNumbered()
    {
        var window = Prepare(out _, Sample("sent-items.pst"));

        await Extract(window);

        var files = Files(Path.Combine(destination, "NordeLix", "sent-items", "Sent Items"));
        // 18 files in all: the repeated picture appears once as "Blue hills.jpg" and five more
        // times numbered from "(1)" to "(5)".
        Assert.Equal(18, files.Length);
        Assert.Contains("Blue hills.jpg", files);
        Assert.Equal(Enumerable.Range(1, 5).Select(n => $"Blue hills ({n}).jpg"),
            files.Where(f => f.StartsWith("Blue hills (")));
    }

    [AvaloniaFact]
    public async Task NoCheckedRowOrNoDestinationWritesNothing()
    {
        var window = Prepare(out var model, Sample("outlook.pst"));
        model.DestinationPath = "";
        Press(window, "Extract");
        Assert.Equal("Please select a destination path to store attachments.", await CloseMessage(window));

        model.DestinationPath = destination;
        model.IsSelected = false;
        Press(window, "Extract");
        Assert.Equal("Please select a file from the list to extract attachments.", await CloseMessage(window));

        // Both refusals come before anything is created, so the destination stays empty, with no
        // NordeLix folder and no log.
        Assert.Empty(Directory.GetFileSystemEntries(destination));
    }

    [AvaloniaFact]
    public async Task AFileThatIsNotAPstIsShownLoggedAndNotCountedAndTheNextArchiveStillRuns()
    {
        var broken = Path.Combine(destination, "broken.pst");
        File.WriteAllText(broken, "not an archive");
        var window = Prepare(out var model, broken, Sample("outlook.pst"));
        var shown = new List<string?>();
        model.PropertyChanged += (_, e) =>
        {
            // ExportCompleted is overwritten as the run goes on, so each value is recorded to
            // catch the error text shown for the broken archive.
            if (e.PropertyName == nameof(MainViewModel.ExportCompleted)) shown.Add(model.ExportCompleted);
        };

        var message = await Extract(window);

        Assert.Equal("Error opening File", shown[0]);
        Assert.Equal(ThreeFiles, Files(Path.Combine(destination, "NordeLix", "outlook", "Inbox")));
        // The broken archive fails while the next one still extracts, and the closing message
        // reports the one failure instead of success.
        Assert.Equal("1 File(s) Could Not Be Extracted. See The Log Inside The Folder Named 'NordeLix'.", message);
        Assert.Equal("Total File(s) Extracted: 1", model.ExportCompleted);
        var log = File.ReadAllText(Directory.GetFiles(Path.Combine(destination, "NordeLix"), "logs (*).log").Single());
        Assert.Contains("Failed: broken.pst, Error : Error opening File", log);
    }

    [AvaloniaFact]
    public async Task CancelStopsTheRun()
    {
        var window = Prepare(out var model, Sample("outlook.pst"));
        model.PropertyChanged += (_, e) =>
        {
            // Cancel is pressed as soon as IsRunning turns true, so the run stops before the Inbox
            // folder is written.
            if (e.PropertyName == nameof(MainViewModel.IsRunning) && model.IsRunning) Press(window, "Cancel");
        };

        var message = await Extract(window);

        Assert.Equal("Process cancelled by user.", message);
        Assert.Equal("Process cancelled by user.", model.ExportCompleted);
        Assert.False(Directory.Exists(Path.Combine(destination, "NordeLix", "outlook", "Inbox")));
    }
}
