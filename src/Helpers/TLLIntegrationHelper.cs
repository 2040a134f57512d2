namespace CalneMex.Helpers;
/// <summary>
/// Holds licensing initialization bytes as a mutable static array.
/// </summary>
public static class TLLIntegrationHelper
{
    // Licensing initialization data; supply the real bytes at build time.
    public static byte[] InitChunk = [0x00];
}
