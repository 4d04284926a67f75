/*
 * Entry point that registers exception handling and assembly resolution, then suppresses EAP
 * features.
 */
namespace Utilities
{
    class Program
    {
        static void Main(string[] args)
        {
            UtilitiesHelper.RegisterUnhandledExceptionHandler();
            UtilitiesHelper.RegisterAssemblyResolver();
            UtilitiesHelper.EAPFeaturesUserSuppressed = true;
        }

    }
}
