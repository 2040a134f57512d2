// Stand-in for the e-mail classes of Aspose.Email (see PersonalStorage.cs): an e-mail that readpst
// wrote as an .eml file, read with MimeKit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email.Mapi;

public class MapiMessage
{
    public string? Subject { get; }

    public List<MapiAttachment> Attachments { get; }

    private MapiMessage(MimeMessage message)
    {
        Subject = message.Subject;
        Attachments = message.Attachments.OfType<MimePart>()
            .Where(part => part.FileName != null)
            .Select(part => new MapiAttachment(part))
            .ToList();
    }

    public static MapiMessage Load(string path) => new(MimeMessage.Load(path));
}

public class MapiAttachment
{
    private readonly MimePart part;

    public MapiAttachment(MimePart part)
    {
        this.part = part;
    }

    /// <summary>
    /// readpst gives a Content-ID only to pictures that the body shows in place.
    /// </summary>
    public bool IsInline => !string.IsNullOrEmpty(part.ContentId);

    public string LongFileName => part.FileName!;

    public string FileName => part.FileName!;

    public void Save(Stream stream) => part.Content!.DecodeTo(stream);
}
