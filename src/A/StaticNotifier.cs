/*
 * Static event hub: a parameterless OnNotify event and an enabled flag.
 */
namespace A
{
    internal static class StaticNotifier
    {
        public delegate void Handler();

        public static bool enabled;

        public static event Handler OnNotify;
    }
}
