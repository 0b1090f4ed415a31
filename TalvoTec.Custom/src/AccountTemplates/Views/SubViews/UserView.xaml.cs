/*
 * A content view that blocks or restores input on its main scroll view when asked.
 */
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class UserView : ContentView, IFreezableView
{
	public UserView()
	{
		InitializeComponent();
	}

    public void FreezeUI()
    {
        // The scroll view takes no input until UnFreezeUI re-enables it.
        mainScrollView.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainScrollView.IsEnabled = true;
    }
}
