/*
 * Three modes: input, browse and semi-browse.
 */
namespace COMPONENT.CONTROLS
{
    public enum enmBehaviorMode
    {
        wgInput,
        wgBrowse,
        wgSemiBrowse
    }
}
