/*
 * Browse contract: a settable row limit as text and a read-only script.
 */
namespace RUNTIME.BROWSE
{
    public interface IBrowse
    {
        string MaxRow { get; set; }
        string BrowseScriptEncapsulated { get; }
    }
}
