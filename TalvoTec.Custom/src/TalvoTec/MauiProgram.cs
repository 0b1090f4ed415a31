#if WINDOWS
using UiElement = Microsoft.UI.Xaml.UIElement;
using KeyEventHandler = Microsoft.UI.Xaml.Input.KeyEventHandler;
using KeyRoutedEventArgs = Microsoft.UI.Xaml.Input.KeyRoutedEventArgs;
using TextBox = Microsoft.UI.Xaml.Controls.TextBox;
using VirtualKey = Windows.System.VirtualKey;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml.Media;
using static Microsoft.Maui.LifecycleEvents.WindowsLifecycleExtensions;
using static Microsoft.Maui.LifecycleEvents.WindowsLifecycleBuilderExtensions;
using Microsoft.UI;
using WinRT.Interop;
using Microsoft.UI.Xaml;
#endif
using EntryHandler = Microsoft.Maui.Handlers.EntryHandler;
using TalvoTec.Custom.AccountTemplates.Views.Common;

namespace TalvoTec;

public static class MauiProgram
{
#if WINDOWS
	/// <summary>
	/// Holds whichever Shift key is down, shared by every CustomEntry; a non-null value turns the
	/// next Tab into Shift+Tab.
	/// </summary>
	static VirtualKey? lastWinShiftKeyPressed;			
#endif

	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();

		builder
			.UseMauiApp<App>()
#if WINDOWS
			.ConfigureLifecycleEvents(events =>
			{
				events.AddWindows(
					windows => windows.OnWindowCreated(
						window =>
						{
							var windowId = Win32Interop.GetWindowIdFromWindow(WindowNative.GetWindowHandle(window));

							var appWindow = AppWindow.GetFromWindowId(windowId);

							// Falls back to the primary display when the window is on none, so the
							// work area is always defined.
							var window2 = DisplayArea.GetFromWindowId(windowId, DisplayAreaFallback.Primary);

							// Fills the work area rather than the full screen, leaving the taskbar
							// visible.
							appWindow.MoveAndResize(new()
							{
								X = window2.WorkArea.X,
								Y = window2.WorkArea.Y,
								Width = window2.WorkArea.Width,
								Height = window2.WorkArea.Height,
							});

							if (appWindow.Presenter is OverlappedPresenter presenter)
							{
								presenter.IsMaximizable = true;
								presenter.IsMinimizable = true;
								presenter.IsResizable = true;
								presenter.SetBorderAndTitleBar(true, true);
							}
						})
				);
			})
#endif
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

				fonts.AddFont("FontAwesome-6-Free-Solid-900.otf", "FontAwsomeFreeSolid");
			})
			.ConfigureMauiHandlers(handlers =>
			{
				handlers.AddHandler<Custom.AccountTemplates.Views.Common.CustomEntry, EntryHandler>();

#if WINDOWS
				// Append the tab-aware handler functionality to the `EntryHandler` mapping
				EntryHandler.Mapper.AppendToMapping("CustomEntry", (handler, view) =>
				{
					if (view is TalvoTec.Custom.AccountTemplates.Views.Common.CustomEntry tabAwareEntry)
					{
						TextBox textBox = handler.PlatformView;

						textBox.KeyDown += (s, e) =>
						{
							if (e.Key == VirtualKey.Shift || e.Key == VirtualKey.LeftShift || e.Key == VirtualKey.RightShift)
							{
								lastWinShiftKeyPressed = e.Key;
							}
							if (e.Key == VirtualKey.Tab)
							{
								// The result tells whether the entry consumed the key; only an
								// unconsumed Tab lets default focus movement run.
								bool handle = lastWinShiftKeyPressed != null
									? tabAwareEntry.OnShiftTabPressed()
									: tabAwareEntry.OnTabPressed();

								if (handle)
								{
									e.Handled = true;
								}
								else
								{
									e.Handled = false;
									// Cleared because focus may leave this box before Shift is
									// released, so its KeyUp would never reset the state.
									lastWinShiftKeyPressed = null;
								}
							}
						};
						textBox.KeyUp += (s, e) =>
						{
							// Only the same Shift key that was recorded clears it, so releasing a
							// different Shift key keeps Shift+Tab active.
							if (e.Key == lastWinShiftKeyPressed)
							{
								lastWinShiftKeyPressed = null;
							}
						};
					}
				});
#endif
			});
		return builder.Build();
	}
}
