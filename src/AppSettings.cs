/*
 * Holds app settings such as language, keyboard, start page and the current category and image
 * indices; only sprache raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace M_UgariticAlphabet;

public class AppSettings : INotifyPropertyChanged
{
    // Basis der App
    private string p_sprache;
    public string sprache
    {
        get => p_sprache;
        set
        {
            // The event fires on every assignment, even when the value is unchanged.
            p_sprache = value;
            OnPropertyChanged();
        }
    }
    public string keyboard { get; set; }
    
    public string startPage { get; set; }
    public bool firstStart { get; set; }  // wurde die App schon gestartet

    public int aktRubrik { get; set; } // Rubrik
    public int aktBild { get; set; }   // Bild

    // bestimmte Event Handler:
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// CallerMemberName fills in the caller's name, so sprache's setter reports "sprache" without
    /// passing it.
    /// </summary>
    void OnPropertyChanged([CallerMemberName] string property = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }
}
