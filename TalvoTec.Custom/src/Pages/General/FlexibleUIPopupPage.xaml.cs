/*
 * Shows one URL either as an image that can be zoomed with a pinch, panned by dragging and reset
 * with a double tap, or in a web view. Only the image path attaches gestures, all to mainGrid, so
 * scale and translation act on the grid. The pinch and pan handlers share the offset and pan
 * fields: each gesture stores the grid's final translation on completion, and the next gesture
 * starts from it. The back button leaves by modal or regular navigation, depending on how the page
 * was shown.
 */
namespace TalvoTec.Custom.Pages.General;

public partial class FlexibleUIPopupPage : ContentPage
{
	/// <summary>
	/// currentScale accumulates across pinch updates and is kept at least 1; startScale is the
	/// grid's scale when the current pinch began.
	/// </summary>
	private double currentScale = 1;
	private double startScale = 1;
	/// <summary>
	/// Grid translation at the end of the last pinch or pan, used as the base for the next pinch
	/// translation.
	/// </summary>
	private double xOffset = 0;
	private double yOffset = 0;
	/// <summary>
	/// A value of 1 means no direction yet; the first running update records whether the pinch
	/// zooms in (above 1) or out (below 1).
	/// </summary>
	private double zoomDirection = 1;

	/// <summary>
	/// Set by a pinch so that pan updates fired alongside it are ignored.
	/// </summary>
	private bool pinchActive = false;

	/// <summary>
	/// Grid translation at the end of the last gesture; a pan adds its TotalX and TotalY to these.
	/// </summary>
	private double panX = 0;
	private double panY = 0;
	private double panXDirection = 0;
	private double panYDirection = 0;
	public FlexibleUIPopupPage(string url, Type element)
	{
		InitializeComponent();

		mainImage.Source = url;
		mainWebView.Source = url;

		if(element == typeof(Image))
		{
            mainImage.IsVisible = true;

            PinchGestureRecognizer pinchRecognizer = new PinchGestureRecognizer();
            pinchRecognizer.PinchUpdated += OnPinchUpdated;

            PanGestureRecognizer panRecognizer = new PanGestureRecognizer();
            panRecognizer.PanUpdated += OnPanUpdated;

            var tap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 2
            };
            tap.Tapped += TapGesture_Tapped;

			mainGrid.GestureRecognizers.Add(pinchRecognizer);
			mainGrid.GestureRecognizers.Add(panRecognizer);
			mainGrid.GestureRecognizers.Add(tap);
        }
		else if(element == typeof(WebView))
		{
			mainWebView.IsVisible = true;
		}

		BackButton.IsVisible = true;
    }

    private void TapGesture_Tapped(object sender, TappedEventArgs e)
    {
        // Restores the unzoomed, unshifted view and clears the saved state, so the next gesture
        // starts from scratch.
        mainGrid.Scale = 1;
        mainGrid.TranslationX = 0;
        mainGrid.TranslationY = 0;

        panX = 0;
        panY = 0;
        xOffset = 0;
        yOffset = 0;
        currentScale = 1;
        startScale = 1;

        pinchActive = false;
    }

    private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
	{
		var grid = mainGrid;

        if (e.Status == GestureStatus.Started)
        {
            startScale = grid.Scale;
            // The anchor is set to the top-left corner, so the translation limits below keep the
            // scaled grid covering its original bounds.
            grid.AnchorX = 0;
            grid.AnchorY = 0;
            zoomDirection = 1;
        }

        if (e.Status == GestureStatus.Running)
        {
            // Once a direction is set, updates in the opposite direction are skipped for the rest
            // of this pinch.
            if (zoomDirection == 1)
            {
                zoomDirection = e.Scale;
            }
            else if ((zoomDirection > 1 && e.Scale < 1) || (zoomDirection < 1 && e.Scale > 1))
                return;

            // With a deadband of 0, any update whose scale differs from exactly 1 is applied.
            double deadband = 0;

            if (Math.Abs(e.Scale - 1) > deadband)
            {
                pinchActive = true;

                // Clamp so the content never shrinks below screen size
                currentScale += (e.Scale - 1 - deadband) * startScale;
                // Each update's change is weighted by startScale: from 1 with e.Scale 1.1,
                // currentScale becomes 1.1.
                currentScale = Math.Max(1, currentScale);

                // Compute relative scale origin
                double relativeX = (grid.X + xOffset) / Width;
                double xOrigin = (this.Width / (grid.Width * startScale));
                double xAdjust = (e.ScaleOrigin.X - relativeX) * xOrigin;

                double relativeY = (grid.Y + yOffset) / Height;
                double yOrigin = (this.Height / (grid.Height * startScale));
                double yAdjust = (e.ScaleOrigin.Y - relativeY) * yOrigin;

                // Compute new translation
                double translationX = xOffset - (xAdjust * grid.Width * (currentScale - startScale));
                double translationY = yOffset - (yAdjust * grid.Height * (currentScale - startScale));

                // Clamp translation
                grid.TranslationX = Math.Clamp(
                    translationX,
                    -grid.Width * (currentScale - 1),
                    0
                );

                // For width 400 at scale 2, TranslationX stays within -400..0, so no gap shows at
                // either edge; the Y axis follows the same rule.
                grid.TranslationY = Math.Clamp(
                    translationY,
                    -grid.Height * (currentScale - 1),
                    0
                );

                grid.Scale = currentScale;
            }
        }

        if (e.Status == GestureStatus.Completed)
        {
            // Saves the final translation so the next pinch and pan continue from here.
            xOffset = grid.TranslationX;
            yOffset = grid.TranslationY;

            panX = grid.TranslationX;
            panY = grid.TranslationY;
        }
    }

    private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        var grid = mainGrid;

        // A pan that overlaps a pinch is ignored until it completes, which also clears the flag.
        if (pinchActive)
        {
            if (e.StatusType == GestureStatus.Completed)
                pinchActive = false;
            return;
        }

        switch (e.StatusType)
        {
            case GestureStatus.Started:
                panXDirection = 0;
                panYDirection = 0;
                break;

            case GestureStatus.Running:
                double containerWidth = grid.Width;
                double containerHeight = grid.Height;

                // Limits follow the grid's unscaled size, so a pan can move it by up to one full
                // width or height either way.
                grid.TranslationX = Math.Clamp(panX + e.TotalX, -containerWidth, containerWidth);
                grid.TranslationY = Math.Clamp(panY + e.TotalY, -containerHeight, containerHeight);
                break;

            case GestureStatus.Completed:
                panX = grid.TranslationX;
                panY = grid.TranslationY;
                xOffset = grid.TranslationX;
                yOffset = grid.TranslationY;
                break;
        }
    }

    private void BackButtonTapped(object sender, TappedEventArgs e)
	{
		// A page shown modally must be removed with PopModalAsync; otherwise it is popped from the
		// navigation stack.
		if (Shell.Current.Navigation.ModalStack.Contains(this))
		{
			Shell.Current.Navigation.PopModalAsync();
		}
        else
			Shell.Current.Navigation.PopAsync();
    }
}
