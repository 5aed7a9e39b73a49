/*
 * A writing pad page in which an on-screen keyboard, built from the embedded sign list plus four
 * special keys, appends signs to an input label and bracketed transliterations to a second label.
 * Both texts live in static fields, and the labels are reassigned from those fields after each
 * change. The two texts travel together, joined by a blank line ("\n\n"): copy and file save join
 * them that way, while paste and file read split on it. The keyboard layout switches among three
 * templates, and the choice is kept in the app settings.
 */
using banditoth.MAUI.Multilanguage;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using System.Text.Json;

namespace M_UgariticAlphabet;

public partial class P_Writing : ContentPage
{
    /// <summary>
    /// The sorted alphabet followed by the four special keys, exposed to the keyboard layout
    /// through BindingContext = this.
    /// </summary>
    public List<Sign> keys { get; set; }

    /// <summary>
    /// The sign text; being static, it is shared by every instance of this page.
    /// </summary>
    private static string _oldCharText;
    /// <summary>
    /// The transliteration as a run of bracket groups such as "[x]", one per typed sign.
    /// </summary>
    private static string _lateinText = "";

    public P_Writing()
    {
        InitializeComponent();
    }

    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        // Appearing fires on every return to the page, so a set BindingContext marks the keys as
        // already built for this instance.
        if (BindingContext != null) { return; }
        // The alphabet is loaded once for the whole app and then reused.
        App._alphabet ??= await MStrorage.GetEmbeddedXML<List<Sign>>("signs.xml");

        // The special keys take the keyPos values right after the alphabet, e.g. 30 signs give
        // them 30 to 33. Key_Clicked recognizes them by their glyph, not by their position.
        List<Sign> specialKeys = new()
        {
            new() { keyPos = App._alphabet.Count, ar = "⎘", lt = "⎘", sign = "⎘", nameAr = "لصق نص الحاوية", nameLt = "paste/einfügen" },
            new() { keyPos = App._alphabet.Count +1 , ar = "Ⓐ", lt = "Ⓐ", sign = "Ⓐ", nameAr = "عربي/أوغاريتي/لاتيني", nameLt = "keyboard Ug/Ar/En"},
            new() { keyPos = App._alphabet.Count+2, ar = "⌫", lt = "⌫", sign = "⌫", nameAr = "حذف حرف", nameLt = "backspace" },
            new() { keyPos = App._alphabet.Count + 3, ar = "❌", lt = "❌", sign = "❌", nameAr = "حذف كل النص", nameLt = "delete all Text!" }
        } ;
        keys = App._alphabet.OrderBy(x => x.keyPos).ToList();
        keys.AddRange(specialKeys);

        BindingContext = this;

        // Restores the saved keyboard, and any value other than "ug" or "lt" falls back to Arabic.
        if (App._mySettings.keyboard == "ug") { await SetKeyboard("ug", "keyNU"); } 
        else if (App._mySettings.keyboard == "lt") { await SetKeyboard("lt", "keyLT"); } 
        else {  await SetKeyboard("ar", "keyAR");  }
    }

    private async void Btn_share_Clicked(object sender, EventArgs e)
    {
        // Shares the stored sign text, the transliteration label and a localized hint, each
        // separated by a blank line.
        var request = new ShareTextRequest
        {
            Text = $"{_oldCharText}\n\n{Lbl_latein.Text}\n\n{App.GetResxText("shareHint")}",
            Title = "Ugaritic - خط مسند عربي",
            Subject = "Ugaritic - خط مسند عربي"
        };
        await Share.RequestAsync(request);
    }

    private async void Btn_folder_Clicked(object sender, EventArgs e)
    {
        // One fixed file holds the saved pad data for both reading and writing.
        string file = Path.Combine(App._dataPath, "padData.jsn");

        var option = await Shell.Current.DisplayActionSheet(
            title             : App.GetResxText("storageDataMessage"),
            cancel            : App.GetResxText("cancel"),
            destruction       : null,
            flowDirection     : App.SetFlowDirection(),
            buttons           :[App.GetResxText("storageDataAppend"), App.GetResxText("storageDataRead"), " ", App.GetResxText("storageDataWrite")]);

        // The action is chosen by the first character of the localized label, so the resource
        // texts must begin with these arrows. Cancel, the blank entry or a dismissed sheet (null)
        // matches no case and does nothing.
        switch (option?[0])
        {
            case '↬':
                ReadAndDisplay(file, "append");
                break;
            case '↪':
                ReadAndDisplay(file, "overwrite");
                break;
            case '↩':
                // Both texts are stored as a single JSON string with a blank line between them,
                // the format that ReadAndDisplay splits again, and the existing file is replaced.
                var str =JsonSerializer.Serialize(_oldCharText +"\n\n"+ Lbl_latein.Text);
                File.WriteAllText(file,str);
                break;
        }
    }

    private async void ReadAndDisplay(string file, string art )
    {
        try
        {
            // A missing file or invalid JSON throws here and ends in the noData alert.
            var obj = JsonSerializer.Deserialize<string>(File.ReadAllText(file));
            // Empty parts are dropped, so a save with an empty transliteration yields one part and
            // the read silently changes nothing.
            string[] read = obj.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (read.Length > 1)
            {
                // A mode containing "over" replaces both texts, and any other mode appends the
                // read parts to them.
                if (art.Contains("over"))
                {
                    Lbl_input.Text =    _oldCharText    =     read[0];
                    Lbl_latein.Text =   _lateinText     =     read[1];
                }
                else
                {
                    Lbl_input.Text =    _oldCharText    +=    read[0];
                    Lbl_latein.Text =   _lateinText     +=    read[1];
                }
            }
        }
        catch (Exception){ await DisplayAlert("", App.GetResxText("noData"), App.GetResxText("ok")); }
    }

    private async void Btn_copy_Clicked(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(Lbl_input.Text))
        {
            // Uses the same blank-line format as the save file, so the ⎘ key can paste it back as
            // both parts.
            await Clipboard.SetTextAsync(Lbl_input.Text + "\n\n" + Lbl_latein.Text);
        }
        else { await DisplayAlert("", App.GetResxText("noData"), App.GetResxText("ok")); }

    }

    private async void Btn_help_Clicked(object sender, EventArgs e)
    {
        // The toolbar item's ClassId carries the help page index, and a non-numeric ClassId makes
        // Convert throw.
        P_Help._idx = Convert.ToInt32((sender as ToolbarItem).ClassId);
        await Shell.Current.GoToAsync("///Help");
    }



    private async void Key_Clicked(object sender, EventArgs e)
    {
        Sign sign = (sender as Button).BindingContext as Sign;

        switch (sign.sign)
        {
            // Cycles ug → ar → lt → ug, and any other stored value goes to ug.
            case "Ⓐ":               // keyboard ug/ar/lt  ------------------------
                if (App._mySettings.keyboard == "ug") { await SetKeyboard("ar", "keyAR"); break; }
                if (App._mySettings.keyboard == "ar") { await SetKeyboard("lt", "keyLT"); break; }
                await SetKeyboard("ug", "keyNU"); 
            break;
            case "⎘":               // paste text    ------------------------
                string str = await Clipboard.GetTextAsync();
                if (!string.IsNullOrEmpty(str))
                {
                    string[] text = str.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
                    Lbl_input.Text = _oldCharText += text[0];
                    if (text.Length > 1) { Lbl_latein.Text = _lateinText += text[1]; break; }
                    // Without a second part, one "[]" placeholder is added per two characters,
                    // e.g. six pasted characters give "[][][]", so backspace can later drop one
                    // group per sign.
                    for (int i = 0; i < text[0].Length / 2; i++) { _lateinText += "[]"; }
                    Lbl_latein.Text = _lateinText;
                }
            break;
            case "⌫":               // Backspace      ------------------------
                // Fewer than two characters cannot hold a whole sign, so the user is warned
                // instead.
                if (string.IsNullOrEmpty(_oldCharText) || _oldCharText.Length < 2)
                {
                    await DisplayAlert(App.GetResxText("warning"), App.GetResxText("deleteCharHint"), App.GetResxText("ok"), App.SetFlowDirection());
                    break;
                }
                // Two chars are one sign, so this removes exactly one letter, and the next line
                // removes its bracket group; a pasted or read transliteration without one stays.
                Lbl_input.Text = _oldCharText = _oldCharText.Remove(_oldCharText.Length -2, 2);
                // Cutting from the last '[' removes the final bracket group together with
                // everything after it.
                if (_lateinText.Contains('[')) { Lbl_latein.Text = _lateinText = _lateinText.Remove(_lateinText.LastIndexOf("[")); }
            break;
            case "❌":               // clear all    ------------------------
                // Both texts are cleared only when the user confirms.
                if (!await DisplayAlert(App.GetResxText("warning"), App.GetResxText("realyDelete"), App.GetResxText("ok"), App.GetResxText("no"))) { break; }
                _oldCharText = Lbl_input.Text = _lateinText = Lbl_latein.Text = "";
            break;
            default:                // characters    ------------------------
                _oldCharText += sign.sign;
                if (App._mySettings.keyboard == "ug")
                {
                    // On the Ugaritic keyboard, the transliteration depends on the app language
                    // rather than the keyboard: Arabic gets the Arabic letter, every other language the Latin one.
                    if (App._mySettings.sprache == "ar") { _lateinText += "["+sign.ar+"]"; }
                    else { _lateinText += "[" + sign.lt + "]"; }
                }
                else {
                    // Off the Ugaritic keyboard, the transliteration follows the active keyboard:
                    // Arabic gives the Arabic letter and Latin gives the Latin one.
                    if (App._mySettings.keyboard == "ar") { _lateinText += "[" + sign.ar + "]"; }
                    else { _lateinText += "[" + sign.lt + "]"; }
                }
                Lbl_input.Text = _oldCharText;
                Lbl_latein.Text = _lateinText;
            break;
        }   
    }

    /// <summary>
    /// Stores the choice in the settings and swaps Flx_Keyboard's item template for the named
    /// DataTemplate. It runs synchronously and returns an already completed task.
    /// </summary>
    private Task SetKeyboard(string sp, string template)
    {
        App._mySettings.keyboard = sp;
        DataTemplate tmp = FindByName(template) as DataTemplate;
        BindableLayout.SetItemTemplate(Flx_Keyboard, tmp);
        return Task.CompletedTask;
    }
}
