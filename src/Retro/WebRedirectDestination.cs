/*
 * Redirect targets: Tapjoy 0, VideoProvider implicitly 1, Invalid -1.
 */
namespace Retro
{
    public enum WebRedirectDestination
    {
        Invalid = -1,

        Tapjoy = 0,
        VideoProvider
    }
}
