/*
 * Drives the whole app end to end: each test starts it through Device.Start on one temp data
 * folder, feeds alert and action-sheet answers as lines of a string, taps keys by their text and
 * reads labels by name. Tests share that folder and static app state, so parallel runs are off and
 * Start resets both unless told not to. Everything the device prints, alerts and shares included,
 * goes to one writer that tests search.
 */
using System.Globalization;
using System.Reflection;
using M_UgariticAlphabet;
using Device = MauiHost.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace M_UgariticAlphabet.Tests;

// Starts the app through MauiProgram and the device stand-in, taps its keys and reads its labels.
public class AppTests
{
	private static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "M_UgariticAlphabet.Tests");
	/// <summary>
	/// Kept across a second Start in the same test, so output from before a restart stays
	/// searchable.
	/// </summary>
	private readonly StringWriter output = new();
	private Device device;

	// App._dataPath is read once a process, so each test cleans the one data folder; P_Writing's
	// texts are static, so they are emptied as a new process would have them.
	private void Start(string answers = "", string language = "en", bool clean = true)
	{
		// With clean false, stored preferences and files survive, so Start acts as a relaunch.
		if (clean)
		{
			if (Directory.Exists(dataFolder)) { Directory.Delete(dataFolder, true); }
			typeof(P_Writing).GetField("_oldCharText", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(P_Writing).GetField("_lateinText", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
		}
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(language);
		// Each alert or sheet reads the next answer line; once they run out, alerts count as
		// refused and sheets as dismissed.
		device = Device.Start(dataFolder, new StringReader(answers), output);
	}

	/// <summary>
	/// Each tap runs posted work and reprints the page before the next key.
	/// </summary>
	private void Tap(params string[] keys) => Array.ForEach(keys, device.Tap);
	private string Label(string name) => device.Page.FindByName<Label>(name).Text;
	/// <summary>
	/// The first key shows the active layout: 𐎀 Ugaritic, أ Arabic, ʾa Latin.
	/// </summary>
	private string FirstKey => device.Page.GetVisualTreeDescendants().OfType<Button>().First().Text;

	[Theory]
	[InlineData("en", "[ʾa][b]")]
	[InlineData("ar", "[أ][ب]")]
	public void TypingOnTheUgariticKeyboardTransliteratesByLanguage(string language, string latein)
	{
		Start(language: language);
		// Each sign adds one bracket pair in the language's script: [ʾa][b] in English, [أ][ب] in
		// Arabic.
		Tap("𐎀", "𐎁");
		Assert.Equal("𐎀𐎁", Label("Lbl_input"));
		Assert.Equal(latein, Label("Lbl_latein"));
	}

	[Fact]
	public void KeyboardSwitchesFromUgToArToLtAndBack()
	{
		Start();
		// Ⓐ cycles Ugaritic, Arabic, Latin, Ugaritic; every layout's key writes 𐎀, while the
		// transliteration keeps the key's own letter.
		Tap("Ⓐ");
		Assert.Equal("أ", FirstKey);
		Tap("أ", "Ⓐ");
		Assert.Equal("ʾa", FirstKey);
		Tap("ʾa", "Ⓐ");
		Assert.Equal("𐎀", FirstKey);
		Assert.Equal("𐎀𐎀", Label("Lbl_input"));
		Assert.Equal("[أ][ʾa]", Label("Lbl_latein"));
	}

	[Fact]
	public void BackspaceRemovesOneSignWithItsBracketsAndWarnsOnEmptyText()
	{
		Start();
		// Backspace drops the last sign with its whole bracket pair: [ʾa][b] becomes [ʾa].
		Tap("𐎀", "𐎁", "⌫");
		Assert.Equal("𐎀", Label("Lbl_input"));
		Assert.Equal("[ʾa]", Label("Lbl_latein"));
		Tap("⌫", "⌫");
		Assert.Equal("", Label("Lbl_input"));
		Assert.Contains("There is no sign to delete.", output.ToString());
		// After pasting a transliteration without brackets, backspace removes a sign but leaves ab
		// as it is.
		Clipboard.SetTextAsync("𐎀𐎁\n\nab");
		Tap("⎘", "⌫");
		Assert.Equal("𐎀", Label("Lbl_input"));
		Assert.Equal("ab", Label("Lbl_latein"));
	}

	[Fact]
	public void ClearKeepsTheTextOnNoAndClearsItOnOk()
	{
		// Alerts accept only on their exact accept text, so No keeps and OK clears.
		Start("No\nOK\n");
		Tap("𐎀", "❌");
		Assert.Equal("𐎀", Label("Lbl_input"));
		Tap("❌");
		Assert.Equal("", Label("Lbl_input"));
		Assert.Equal("", Label("Lbl_latein"));
	}

	[Fact]
	public void PasteTakesTheTransliterationOrOneBracketPairEachSign()
	{
		Start();
		// The part after a blank line becomes the transliteration; without one, each sign gets an
		// empty pair, so 𐎁𐎂 adds [][].
		Clipboard.SetTextAsync("𐎀\n\n[a]");
		Tap("⎘");
		Clipboard.SetTextAsync("𐎁𐎂");
		Tap("⎘");
		Assert.Equal("𐎀𐎁𐎂", Label("Lbl_input"));
		Assert.Equal("[a][][]", Label("Lbl_latein"));
	}

	[Fact]
	public void CopyPutsTheTextsOnTheClipboardAndSaysNoDataOnEmptyText()
	{
		Start();
		Tap("Copy");
		Assert.Contains("No text.", output.ToString());
		Tap("𐎀", "Copy");
		Assert.Equal("𐎀\n\n[ʾa]", Clipboard.GetTextAsync().Result);
	}

	[Fact]
	public void ShareHandsOnTheTextsAndTheHint()
	{
		Start();
		Tap("𐎀", "Share");
		// ConsoleShare prints the shared text, so it is searched for in the output.
		Assert.Contains("𐎀\n\n[ʾa]\n\nWritten with the Ugaritic alphabet pad.", output.ToString());
	}

	[Fact]
	public void FileStoresReadsAndAppends()
	{
		// Sheet choices are matched by their full text; OK answers the clear alert between store
		// and read.
		Start("↩ store this text\nOK\n↪ read in place of this text\n↬ append to this text\n");
		Tap("𐎀", "File", "❌", "File");
		Assert.Equal("𐎀", Label("Lbl_input"));
		Assert.Equal("[ʾa]", Label("Lbl_latein"));
		Tap("File");
		Assert.Equal("𐎀𐎀", Label("Lbl_input"));
		Assert.Equal("[ʾa][ʾa]", Label("Lbl_latein"));
	}

	[Fact]
	public void FileReadSaysNoDataWithoutAStoredTextAndLoadsNothingOfOnePartOrOnADismissedSheet()
	{
		Start("↪ read in place of this text\n\n↪ read in place of this text\n\n");
		Tap("File");
		Assert.Contains("No text.", output.ToString());
		// A file holding one JSON string has one part and loads nothing, nor does a dismissed
		// sheet, so 𐎁 stays.
		File.WriteAllText(Path.Combine(dataFolder, "padData.jsn"), "\"𐎀\"");
		Tap("𐎁", "File", "File");
		Assert.Equal("𐎁", Label("Lbl_input"));
	}

	[Fact]
	public void HelpShowsTheWritingPagesHelpAndTheTabLeadsBack()
	{
		Start();
		Tap("Help");
		Assert.StartsWith("Tap the keys", Label("Lbl_help"));
		Tap("Writing");
		Assert.IsType<P_Writing>(device.Page);
	}

	[Fact]
	public void SettingsHaveDefaultsAtFirstStartAndAreRestoredAfterSleep()
	{
		// Sprache stays de after the relaunch, although Start then sets an English culture,
		// because it is restored from saved settings.
		Start(language: "de");
		Assert.True(App._mySettings.firstStart);
		Assert.Equal("de", App._mySettings.sprache);
		Assert.Equal("𐎀", FirstKey);
		Tap("Ⓐ");
		device.Quit();
		Start(clean: false);
		Assert.Equal("أ", FirstKey);
		Assert.Equal("de", App._mySettings.sprache);
	}

	[Theory]
	[InlineData("en", "Writing", FlowDirection.LeftToRight)]
	[InlineData("de", "Schreiben", FlowDirection.LeftToRight)]
	[InlineData("ar", "الكتابة", FlowDirection.RightToLeft)]
	public void TextsAndFlowDirectionFollowTheLanguage(string language, string title, FlowDirection direction)
	{
		Start(language: language);
		Assert.Equal(title, device.Page.Title);
		// Arabic alone of these three turns the flow right to left.
		Assert.Equal(direction, App.SetFlowDirection());
	}

	[Fact]
	public void ConvertersOfTheAppResources()
	{
		Start(language: "de");
		// Converters are fetched by their resource keys and called directly, without a binding.
		object Convert(string key, object value) => ((IValueConverter)Application.Current.Resources[key]).Convert(value, null, null, null);
		Assert.Equal(FlowDirection.LeftToRight, Convert("setFlowDirection", null));
		Assert.Equal("Ja", Convert("bool2Text", true));
		Assert.Equal("Nein", Convert("bool2Text", false));
		Assert.NotEqual(Convert("bool2Farbe", true), Convert("bool2Farbe", false));
		Assert.Equal("Hilfe", Convert("LocalWord", "help"));
	}
}
