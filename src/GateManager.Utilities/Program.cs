namespace Utilities
{
    class Program
    {
        static void Main(string[] args)
        {
            Utilities.UtilitiesHelper.RegisterUnhandledExceptionHandler();
            Utilities.UtilitiesHelper.RegisterAssemblyResolver();
            Utilities.UtilitiesHelper.EAPFeaturesUserSuppressed = true;
        }

    }
}
