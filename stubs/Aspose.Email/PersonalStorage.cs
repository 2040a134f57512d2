// Stand-in for the PST reader of Aspose.Email, which needs a paid licence and is not served here.
// It hands the archive to readpst (Debian's pst-utils) and reads the .eml files that readpst writes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst;

public sealed class PersonalStorage : IDisposable
{
    private readonly DirectoryInfo tempFolder;

    public FolderInfo RootFolder { get; }

    private PersonalStorage(DirectoryInfo tempFolder, string rootPath)
    {
        this.tempFolder = tempFolder;
        RootFolder = new FolderInfo(rootPath);
    }

    /// <summary>
    /// Copies the archive into a new temporary folder and lets readpst write one folder for each
    /// PST folder, under one top folder for the archive's root, and one N.eml file for each e-mail.
    /// </summary>
    public static PersonalStorage FromStream(Stream stream)
    {
        var tempFolder = Directory.CreateTempSubdirectory("pst");
        try
        {
            var archive = Path.Combine(tempFolder.FullName, "archive.pst");
            using (var file = File.Create(archive))
            {
                stream.CopyTo(file);
            }
            var output = Directory.CreateDirectory(Path.Combine(tempFolder.FullName, "out")).FullName;
            var start = new ProcessStartInfo("readpst")
            {
                ArgumentList = { "-q", "-r", "-e", "-b", "-t", "e", "-o", output, archive },
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using var readpst = Process.Start(start)!;
            var error = readpst.StandardError.ReadToEndAsync();
            var said = readpst.StandardOutput.ReadToEnd() + error.Result;
            readpst.WaitForExit();
            if (readpst.ExitCode != 0)
            {
                throw new InvalidDataException(said.Trim());
            }
            return new PersonalStorage(tempFolder, Directory.GetDirectories(output).Single());
        }
        catch
        {
            tempFolder.Delete(true);
            throw;
        }
    }

    public void Dispose() => tempFolder.Delete(true);
}

public class FolderInfo
{
    private readonly string path;

    public FolderInfo(string path)
    {
        this.path = path;
    }

    public string DisplayName => Path.GetFileName(path);

    public int ContentCount => Directory.GetFiles(path, "*.eml").Length;

    public IEnumerable<FolderInfo> EnumerateFolders()
        => Directory.GetDirectories(path).Order(StringComparer.Ordinal).Select(folder => new FolderInfo(folder));

    /// <summary>
    /// The e-mails in readpst's order, by the number of their file.
    /// </summary>
    public IEnumerable<MapiMessage> EnumerateMapiMessages()
        => Directory.GetFiles(path, "*.eml")
            .OrderBy(file => int.Parse(Path.GetFileNameWithoutExtension(file)))
            .Select(MapiMessage.Load);
}
