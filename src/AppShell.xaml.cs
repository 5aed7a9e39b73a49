/*
 * Builds the app's shell, loading its layout from the paired XAML.
 */
namespace M_UgariticAlphabet;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
