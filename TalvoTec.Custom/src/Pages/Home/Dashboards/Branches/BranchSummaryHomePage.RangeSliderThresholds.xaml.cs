/*
 * Restores the page's three threshold values to their defaults when the reset button is clicked.
 * The handler shows a toast, then returns early if all three values already equal their defaults.
 * Otherwise it shows the gauge indicator, waits one second, and runs OnHubConnected once.
 * OnHubConnected connects the range slider to the hub at ApiBaseUri if needed, applies the
 * defaults to the slider or to GaugeControl, and exports the chart views to PNG. Any error is
 * shown as a toast, and the indicator is hidden in finally.
 */
namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches;

using System.Threading.Tasks;
using TalvoTec.Custom.Interfaces;

public partial class BranchSummaryHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    private async void ResetThresholds_Clicked(System.Object sender, System.EventArgs e)
    {
        var message = Language.IsItHindi
            ? "सीमाओं को उनके मूल सेटिंग्स पर वापस लाएं"
            : "Resets values to their original settings";

        // The toast is raised before the early-return check, so it appears even when no value
        // changes.
        contentPageHelper.RaiseToast(message);

        try
        {
            // All three must match exactly to skip the reset. This return still passes through
            // finally, so HideGaugeIndicator runs even though the indicator was never shown.
            if (ClientPageSettings.Threshold1 == DefaultThreshold1
                && ClientPageSettings.Threshold2 == DefaultThreshold2
                && ClientPageSettings.Threshold3 == DefaultThreshold3)
                return;

            ShowGaugeIndicator();

            // Both outcomes of OnHubConnected call this, so the defaults are stored in page
            // settings and saved under their named keys whether or not the hub connects.
            void SetLimits()
            {
                ClientPageSettings.Threshold1 = DefaultThreshold1;
                ClientPageSettings.Threshold2 = DefaultThreshold2;
                ClientPageSettings.Threshold3 = DefaultThreshold3;

                ThresholdSettings.Set("Threshold1", (int)ClientPageSettings.Threshold1);
                ThresholdSettings.Set("Threshold2", (int)ClientPageSettings.Threshold2);
                ThresholdSettings.Set("Threshold3", (int)ClientPageSettings.Threshold3);
            }

            async Task OnHubConnected()
            {
                if (TwoThumbsRangeSlider.IsConnected == false)
                {
                    TwoThumbsRangeSlider.SkipUtilityVersionCheck = true;
                    await TwoThumbsRangeSlider.ConnectToSignalRAsync($"{ApiBaseUri}");
                }

                if (TwoThumbsRangeSlider.IsConnected)
                {
                    SetLimits();

                    // The arguments are passed as Threshold1, Threshold3, Threshold2, so the third
                    // threshold is the second argument.
                    await TwoThumbsRangeSlider.InitializeSliderAsync(
                        ClientPageSettings.Threshold1,
                        ClientPageSettings.Threshold3,
                        ClientPageSettings.Threshold2);

                    Slider1 = DefaultThreshold1;
                    Slider2 = DefaultThreshold2;
                    Slider3 = DefaultThreshold3;
                }
                else
                {
                    SetLimits();
                    // If the connection attempt fails, the defaults are applied to the gauge
                    // directly, without the slider.
                    GaugeControl.SetThresholds(ClientPageSettings.Threshold1,
                                        ClientPageSettings.Threshold2,
                                        ClientPageSettings.Threshold3);
                }

                // Export runs after either branch, so the images reflect the new thresholds.
                await DataPage.ExportAllChartViewsToPngAsync();
            }

            async Task AwaitHubConnectionAsync()
            {
                bool isConnected = false;
                var tokenSource = new CancellationTokenSource();

                try
                {
                    while (isConnected == false)
                    {
                        // This loop waits one second, then runs the handler once. When the hub
                        // is not connected, the handler makes the connection attempt itself.
                        await Task.Delay(1000, tokenSource.Token);
                        isConnected = TwoThumbsRangeSlider.IsConnected;

                        if (isConnected)
                        {
                            // OnHubConnected is awaited. Its errors reach the catch below, and
                            // HideGaugeIndicator runs after its steps finish.
                            await OnHubConnected();
                            break;
                        }
                        else
                        {
                            await OnHubConnected();
                            break;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }

            // This call is awaited inside the try, so errors from connecting, initializing or
            // exporting reach the catch below.
            await AwaitHubConnectionAsync();
        }
        catch (Exception ex)
        {
            contentPageHelper.RaiseToast(ex.Message);
        }
        finally
        {
            HideGaugeIndicator();
        }
    }
}
