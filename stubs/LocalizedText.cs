// Stand-in for the program's hidden strings: the texts, the link pattern and the resource
// addresses behind these ids are not in this source, so Get returns the id's own digits.
namespace App
{
    internal static class LocalizedText
    {
        internal static string Get(int id)
        {
            return id.ToString();
        }
    }
}
