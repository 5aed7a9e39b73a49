/*
 * Keeps the app's settings and sign list in static fields that any page can read. The constructor
 * loads the settings from Preferences as JSON, or builds defaults from the device language, and
 * stores the service provider. OnSleep writes the settings back. OnResume loads the alphabet and
 * reloads settings if they are missing. GetResxText depends on the constructor having stored the
 * provider.
 */
using banditoth.MAUI.Multilanguage.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Xml.Serialization;

namespace M_UgariticAlphabet;

public partial class App : Application
{
    public static string _dataPath = FileSystem.AppDataDirectory;
    public static AppSettings _mySettings;
    public static List<Sign> _alphabet;
    private static ITranslator translator;

    public static IServiceProvider ServiceProvider { get; private set; }
    public App(IServiceProvider serviceProvider)
	{

        // An empty stored value means no settings were saved yet. Defaults then use the device's
        // two-letter language if it is ar, en or de, otherwise en; for example, "fr" becomes "en".
        if (string.IsNullOrEmpty(Preferences.Default.Get("mySettings", "")))
        {
            var sprache = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            sprache = (new List<string>() { "ar", "en", "de" }).Contains(sprache) ? sprache : "en";
            _mySettings = new AppSettings() { sprache = sprache, firstStart = true, keyboard = "ug", startPage = "Welcome" };
        }
        else
        {
            _mySettings = JsonSerializer.Deserialize<AppSettings>(Preferences.Default.Get("mySettings", ""));
            // Saved settings without a keyboard fall back to "ug".
            if(string.IsNullOrEmpty(_mySettings.keyboard))
            {
                _mySettings.keyboard = "ug";
            }
        }

        InitializeComponent();

        // Kept static so GetResxText can resolve the translator.
        ServiceProvider = serviceProvider;

        MainPage = new AppShell();
    }
    protected override void OnSleep()
    {
        base.OnSleep();
        // Saves the settings as JSON under the key that the constructor and OnResume read.
        Preferences.Default.Set("mySettings", JsonSerializer.Serialize(_mySettings));
    }

    protected async override void OnResume()
    {
        base.OnResume();
        if (_alphabet == null)
        {
            // The alphabet is loaded only here, while it is still null.
            _alphabet = await MStrorage.GetEmbeddedXML<List<Sign>>("signs.xml");
        }

        if (_mySettings == null)
        {
            if (string.IsNullOrEmpty(Preferences.Default.Get("mySettings", "")))
            {
                var sprache = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                sprache = (new List<string>() { "ar", "en", "de" }).Contains(sprache) ? sprache : "en";
                _mySettings = new AppSettings() { sprache = sprache, firstStart = true, keyboard = "ug", startPage = "Welcome" };
            }
            else
            {
                _mySettings = JsonSerializer.Deserialize<AppSettings>(Preferences.Default.Get("mySettings", ""));
                if (string.IsNullOrEmpty(_mySettings.keyboard))
                {
                    _mySettings.keyboard = "ug";
                }
            }
        }
    }

    public static string GetResxText(string text)
    {
        translator = ServiceProvider.GetService<ITranslator>();
        return translator.GetTranslation(text);
    }

    public static FlowDirection SetFlowDirection()
    {
        var text = App.GetResxText("flowDirection");
        // A translation containing "ToLeft", such as "RightToLeft", gives right-to-left; any other
        // text gives left-to-right.
        return text.Contains("ToLeft") ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
    }

}
