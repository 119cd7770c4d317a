/*
 * Build-wide switches; Debug is a const, so its false value is inlined at compile time.
 */
namespace App
{
    public static class AppConfig
    {
        public const bool Debug = false;
    }
}
