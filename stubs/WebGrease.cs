// Stand-in for WebGrease's Microsoft.Ajax.Utilities, which NuGet does not serve here.
// It holds only what NorvoVio calls: the string extension IsNullOrWhiteSpace.
namespace Microsoft.Ajax.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
