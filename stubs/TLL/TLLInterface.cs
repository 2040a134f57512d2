// Stand-in for the outside licensing library and its licence server, which are not to be had here.
// It never reports a licence and refuses every activation, so the program always stays in demo mode.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TLL;

public class TLLInterface
{
    /// <summary>
    /// The initialization bytes are taken as they are; the stand-in reads nothing from them.
    /// </summary>
    public TLLInterface(byte[] initChunk)
    {
    }

    public bool IsLicensed() => false;

    /// <summary>
    /// Identifies this machine by a hash of its name.
    /// </summary>
    public string GetHardwareID()
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)))[..20];

    public bool ActivateOnline(string serialNumber, out string message)
    {
        message = "Activation failed: the license server did not accept this serial number.";
        return false;
    }

    public bool ActivateOffline(string licenseFilePath, out string message)
    {
        message = File.Exists(licenseFilePath)
            ? "Activation failed: the license file is not valid for this machine."
            : "Activation failed: the license file does not exist.";
        return false;
    }
}
