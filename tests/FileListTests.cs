/*
 * Tests of the main window's file list, covering adding archives, the header check box that checks
 * every row, and the remove buttons. Each test calls UpdateLayout so the DataGrid builds its rows
 * and cells before the visual tree is searched.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Xunit;
using static CalneMex.Tests.TestApp;

namespace CalneMex.Tests;

public class FileListTests
{
    [AvaloniaFact]
    public void AddingAFileListsItOnceWithSizeAndDate()
    {
        var window = OpenMainWindow(out var model);
        var path = Sample("outlook.pst");

        model.AddFileToDataGrid(path);
        // Adding the same path a second time must still leave a single row.
        model.AddFileToDataGrid(path);
        window.UpdateLayout();

        var row = Assert.Single(model.PstFiles);
        Assert.Equal("outlook.pst", row.FileName);
        // The sample's size is expected to read as "1 MB".
        Assert.Equal("1 MB", row.Size);
        // The date must match the file's last write time within one second, and a grid cell must
        // show it in its default ToString form.
        Assert.Equal(File.GetLastWriteTime(path), row.LastModifiedDate, TimeSpan.FromSeconds(1));
        var cells = window.GetVisualDescendants().OfType<DataGridCell>().Select(c => (c.Content as TextBlock)?.Text).ToList();
        Assert.Contains(row.LastModifiedDate.ToString(), cells);
    }

    [AvaloniaFact]
    public void HeaderCheckBoxChecksAndClearsEveryRow()
    {
        var window = OpenMainWindow(out var model);
        model.AddFileToDataGrid(Sample("outlook.pst"));
        model.AddFileToDataGrid(Sample("sent-items.pst"));
        window.UpdateLayout();
        // The header must hold exactly one check box; Single fails on none or on more than one.
        var header = window.GetVisualDescendants().OfType<DataGridColumnHeader>()
            .Select(h => h.Content).OfType<CheckBox>().Single();
        var rowBoxes = window.GetVisualDescendants().OfType<DataGridRow>()
            .SelectMany(r => r.GetVisualDescendants().OfType<CheckBox>()).ToList();

        // Checking the header must reach both the model (IsSelected and every row's IsChecked) and
        // the row check boxes on screen, and clearing it must clear them all again.
        header.IsChecked = true;
        Assert.True(model.IsSelected);
        Assert.All(model.PstFiles, f => Assert.True(f.IsChecked));
        Assert.Equal(2, rowBoxes.Count(b => b.IsChecked == true));

        header.IsChecked = false;
        Assert.All(model.PstFiles, f => Assert.False(f.IsChecked));
        Assert.All(rowBoxes, b => Assert.False(b.IsChecked));
    }

    [AvaloniaFact]
    public void RemoveDropsTheCheckedRowsAndClearDropsAll()
    {
        var window = OpenMainWindow(out var model);
        model.AddFileToDataGrid(Sample("outlook.pst"));
        model.AddFileToDataGrid(Sample("sent-items.pst"));
        window.UpdateLayout();
        var firstRowBox = window.GetVisualDescendants().OfType<DataGridRow>()
            .First(r => r.DataContext == model.PstFiles[0]).GetVisualDescendants().OfType<CheckBox>().Single();

        firstRowBox.IsChecked = true;
        // Only the checked row is removed, so sent-items.pst is the one left.
        Press(window, "Remove selected file");

        Assert.Equal("sent-items.pst", Assert.Single(model.PstFiles).FileName);
        Press(window, "Remove all files");
        Assert.Empty(model.PstFiles);
    }
}
