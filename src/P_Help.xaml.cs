namespace M_UgariticAlphabet;

public partial class P_Help : ContentPage
{
    // Section of the help text, set by the page that opens help (help0 is the writing page's).
    public static int _idx;

    public P_Help()
    {
        InitializeComponent();
    }

    private void ContentPage_Appearing(object sender, EventArgs e)
    {
        Lbl_help.Text = App.GetResxText("help" + _idx);
    }
}
