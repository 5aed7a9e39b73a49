/*
 * Builds the MAUI app with App as its application and registers the translator that reads
 * AppResources.
 */
using banditoth.MAUI.Multilanguage;
using M_UgariticAlphabet.Resources;

namespace M_UgariticAlphabet;

public static class MauiProgram
{
    // The app's start, called by the host.
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>().ConfigureMultilanguage(typeof(AppResources));
        return builder.Build();
    }
}
