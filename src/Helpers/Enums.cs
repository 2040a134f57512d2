/*
 * Nests the DialogResult enum, whose default is None, value 0.
 */
namespace CalneMex.Helpers;
public class Enums
{
    public enum DialogResult
    {
        None,
        Ok,
        Cancel
    }
}
