/*
 * Builds the read-only fee voucher view in code, with every value bound to the voucher in the
 * BindingContext. The top rows show issue date (initially hidden), voucher number, due date,
 * student, grade and fee month. A strip below holds attachments, print, collect-fee, status and
 * comments. A scrolling details grid shows amounts, receivables before and after the due date,
 * late penalty, additional charges, and the payment and edit history.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Converters;
using TalvoTec.Custom.Converters.FeeVouchers;


namespace TalvoTec.Custom.Pages.SubViews.FeeVouchers
{
    public partial class FeeVoucherViewReadOnly : ContentView
    {
        /// <summary>
        /// These labels and the attachments panel are kept as fields so the rest of the class can
        /// reach them; every other view is local to InitializeComponent.
        /// </summary>
        private Label mainIssueDateLabel;
        private Label mainDateLabel;
        private Label StudentNameEntry;
        private CustomAttachmentsPanel mainAttachmentsPanel;
        private Label commentsLabel;
        private Label ReasonEntry;

        /// <summary>
        /// Builds the voucher layout in code and registers the converters as resources. The
        /// MemberNotNull attributes promise these six fields are set on return, so callers after
        /// construction may use them without null checks.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(mainIssueDateLabel))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(mainDateLabel))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(StudentNameEntry))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(mainAttachmentsPanel))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(commentsLabel))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(ReasonEntry))]
        private void InitializeComponent()
        {
            var dateTimeToTextConverter = new DateTimeToTextConverter();
            var laStatusToColorConverter = new FeeStatusToColorConverter();
            var receivableToColorConverter = new FeeReceivableToTextColorConverter();
            var receivableToMessageConverter = new FeeReceivableToDisplayMessageConverter();
            var receivableToSignConverter = new FeeReceivableToSignConvereter();
            var currencyHighlighterConverter = new CurrencyHighlighterConverter();

            var lightGoldRodYellow = Application.Current!.Resources["LightGoldRodYellow"];
            var primary = Application.Current!.Resources["Primary"];

            var grid = new Grid();
            mainIssueDateLabel = new Label();
            var voucherNumberLabel = new Label();
            mainDateLabel = new Label();
            StudentNameEntry = new Label();
            var gradeNameLabel = new Label();
            var fgrid = new Grid();
            mainAttachmentsPanel = new CustomAttachmentsPanel();
            var fprintFeeStack = new VerticalStackLayout();
            var fprintTap = new TapGestureRecognizer();
            var fprintLabel = new Label();
            var fprintImage = new Image();
            var fprocessFeeStack = new VerticalStackLayout();
            var fprocessTap = new TapGestureRecognizer();
            var fprocessLabel = new Label();
            var fprocessImage = new Image();
            var laStatusStack = new VerticalStackLayout();
            var LAStatusLabel = new Label();
            var LaStatusControl = new Label();
            commentsLabel = new Label();
            var commentsTap = new TapGestureRecognizer();
            ReasonEntry = new Label();
            var scrollView = new ScrollView();
            var detailsGrid = new Grid();
            var feeAmountStack = new VerticalStackLayout();
            var customerHeading = new Label();
            var amountDueLabel = new Label();
            var receivableBorder = new CustomItemBorder();
            var receivableTap = new TapGestureRecognizer();
            var receivableStack = new VerticalStackLayout();
            var receivableMessageLabel = new Label();
            var receivableAmountLabel = new Label();
            var voucherAmountStack = new VerticalStackLayout();
            var voucherAmountHeading = new Label();
            var receivableGrid = new Grid();
            var ReceivableBeforeDueDateHeading = new Label();
            var ReceivableBeforeDueDateFeeControl = new Label();
            var ReceivableAfterDueDateHeading = new Label();
            var ReceivableAfterDueDateFeeControl = new Label();
            var latePenaltyStack = new VerticalStackLayout();
            var LatePenaltyHeading = new Label();
            var LatePenaltyAmountLabel = new Label();
            var additionalChargesLabel = new Label();
            var FeeChargesCollectionView = new CollectionView();
            var additionalChargeTemplate = new DataTemplate();
            var historyStack = new VerticalStackLayout();
            var paymentsHeading = new Label();
            var paymentsLabel = new Label();
            var EditedHeading = new Label();
            var EditedControl = new Label();

            Resources.Add("dateTimeToTextConverter", dateTimeToTextConverter);
            Resources.Add("laStatusToColorConverter", laStatusToColorConverter);
            Resources.Add("receivableToColorConverter", receivableToColorConverter);
            Resources.Add("receivableToMessageConverter", receivableToMessageConverter);
            Resources.Add("receivableToSignConverter", receivableToSignConverter);
            Resources.Add("currencyHighlighterConverter", currencyHighlighterConverter);
            grid.SetValue(Grid.RowDefinitionsProperty, new Microsoft.Maui.Controls.RowDefinitionCollection(
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto))
    ));
            // Begin Children
            mainIssueDateLabel.SetValue(Grid.RowProperty, 0);
            mainIssueDateLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            mainIssueDateLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            mainIssueDateLabel.SetValue(Label.TextColorProperty, Colors.Black);
            mainIssueDateLabel.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            mainIssueDateLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            mainIssueDateLabel.SetValue(VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            mainIssueDateLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Italic);
            mainIssueDateLabel.SetBinding(Label.TextProperty,
                                 new Binding("CreationDateTime", converter: dateTimeToTextConverter, converterParameter: "True", stringFormat: "Issued : {0}"));
            grid.Children.Add(mainIssueDateLabel);
            voucherNumberLabel.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            voucherNumberLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            voucherNumberLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            voucherNumberLabel.SetValue(Label.TextColorProperty, Colors.Black);
            voucherNumberLabel.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            voucherNumberLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            voucherNumberLabel.SetBinding(Label.TextProperty,
                                 new Binding("VoucherNumber", stringFormat: "Voucher Number: {0}"));
            grid.Children.Add(voucherNumberLabel);
            ((global::Microsoft.Maui.Controls.BindableObject)mainDateLabel).SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
            mainDateLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            mainDateLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            mainDateLabel.SetValue(Label.TextColorProperty, Colors.Black);
            mainDateLabel.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            mainDateLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            mainDateLabel.SetBinding(Label.TextProperty,
                                 new Binding("DueDate", converterParameter: "False", stringFormat: "Due Date : {0: dddd, dd MMM yyyy}"));
            grid.Children.Add(mainDateLabel);
            StudentNameEntry.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 3);
            StudentNameEntry.SetBinding(Label.TextProperty, new Binding("StudentName", BindingMode.TwoWay));
            StudentNameEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            StudentNameEntry.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            StudentNameEntry.SetValue(Label.TextColorProperty, Colors.Black);
            StudentNameEntry.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            StudentNameEntry.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, typeof(Label)));
            grid.Children.Add(StudentNameEntry);
            gradeNameLabel.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 4);
            gradeNameLabel.SetBinding(Label.TextProperty, new Binding("GradeName", BindingMode.TwoWay));
            gradeNameLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            gradeNameLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            gradeNameLabel.SetValue(Label.TextColorProperty, Colors.Black);
            gradeNameLabel.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            gradeNameLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, typeof(Label)));
            grid.Children.Add(gradeNameLabel);
            ((global::Microsoft.Maui.Controls.BindableObject)fgrid).SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 5);
            ((global::Microsoft.Maui.Controls.BindableObject)fgrid).SetValue(View.MarginProperty,
                                                      new global::Microsoft.Maui.Thickness(10));
            ((global::Microsoft.Maui.Controls.BindableObject)fgrid).SetValue(Grid.ColumnDefinitionsProperty, new Microsoft.Maui.Controls.ColumnDefinitionCollection(
        new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)),
        new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto)),
        new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)),
        new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)),
        new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Auto))
    ));
            ((global::Microsoft.Maui.Controls.BindableObject)fgrid).SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            fgrid.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            ((global::Microsoft.Maui.Controls.BindableObject)mainAttachmentsPanel).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            mainAttachmentsPanel.SetValue(View.MarginProperty,
                                                           new global::Microsoft.Maui.Thickness(10));
            mainAttachmentsPanel.SetValue(VisualElement.HeightRequestProperty, 50d);
            ((global::Microsoft.Maui.Controls.BindableObject)mainAttachmentsPanel).SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
            mainAttachmentsPanel.IsForReadOnlyPage = true;
            fgrid.Children.Add(mainAttachmentsPanel);
            ((global::Microsoft.Maui.Controls.BindableObject)fprintFeeStack).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            ((global::Microsoft.Maui.Controls.BindableObject)fprintFeeStack).SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            fprintTap.Tapped += PrintVoucherTapped;
            ((global::Microsoft.Maui.Controls.View)fprintFeeStack).GestureRecognizers.Add(fprintTap);
            fprintLabel.SetValue(Label.TextProperty, "Print\nVoucher");
            fprintLabel.SetValue(View.MarginProperty,
                                                        new global::Microsoft.Maui.Thickness(5));
            fprintLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            fprintLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            fprintLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            fprintFeeStack.Children.Add(fprintLabel);
            fprintImage.SetValue(Image.SourceProperty, ImageSource.FromFile("printer_icon.png"));
            fprintImage.SetValue(VisualElement.HeightRequestProperty, 40d);
            fprintImage.SetValue(VisualElement.WidthRequestProperty, 40d);
            fprintFeeStack.Children.Add(fprintImage);
            fgrid.Children.Add(fprintFeeStack);
            ((global::Microsoft.Maui.Controls.BindableObject)fprocessFeeStack).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
            ((global::Microsoft.Maui.Controls.BindableObject)fprocessFeeStack).SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            fprocessTap.Tapped += ProcessFeeTapped;
            ((global::Microsoft.Maui.Controls.View)fprocessFeeStack).GestureRecognizers.Add(fprocessTap);
            fprocessLabel.SetValue(Label.TextProperty, "Collect\nFee");
            fprocessLabel.SetValue(View.MarginProperty,
                                                        new global::Microsoft.Maui.Thickness(5));
            fprocessLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            fprocessLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            fprocessLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            fprocessFeeStack.Children.Add(fprocessLabel);
            fprocessImage.SetValue(Image.SourceProperty, ImageSource.FromFile("dollar_note_icon.png"));
            fprocessImage.SetValue(VisualElement.HeightRequestProperty, 40d);
            fprocessImage.SetValue(VisualElement.WidthRequestProperty, 40d);
            fprocessFeeStack.Children.Add(fprocessImage);
            fgrid.Children.Add(fprocessFeeStack);
            laStatusStack.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
            laStatusStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            laStatusStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            LAStatusLabel.SetValue(Label.TextProperty, "Status");
            LAStatusLabel.SetValue(View.MarginProperty,
                                                        new global::Microsoft.Maui.Thickness(5));
            LAStatusLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            LAStatusLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            LAStatusLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            laStatusStack.Children.Add(LAStatusLabel);
            LaStatusControl.SetBinding(Label.TextProperty, new Binding("StatusForDisplay"));
            LaStatusControl.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(0));
            LaStatusControl.SetBinding(Label.TextColorProperty, new Binding("Status", converter: laStatusToColorConverter));
            LaStatusControl.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            LaStatusControl.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            LaStatusControl.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            LaStatusControl.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            laStatusStack.Children.Add(LaStatusControl);
            fgrid.Children.Add(laStatusStack);
            commentsLabel.SetValue(Label.TextProperty, "Accountant\nComments");
            commentsLabel.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 4);
            commentsLabel.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(5));
            commentsLabel.SetValue(Label.TextColorProperty, Colors.Blue);
            commentsLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            commentsLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Caption, typeof(Label)));
            commentsTap.Tapped += CommentsTapped;
            commentsLabel.GestureRecognizers.Add(commentsTap);
            fgrid.Children.Add(commentsLabel);
            grid.Children.Add(fgrid);
            ((global::Microsoft.Maui.Controls.BindableObject)ReasonEntry).SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 6);
            ReasonEntry.SetBinding(Label.TextProperty, new Binding("VoucherDate", BindingMode.TwoWay, stringFormat: "Fee Month: {0:MMM yyyy}"));
            ReasonEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            ReasonEntry.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            ReasonEntry.SetValue(Label.TextColorProperty, Colors.Black);
            ReasonEntry.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            ReasonEntry.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, typeof(Label)));
            ReasonEntry.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            grid.Children.Add(ReasonEntry);
            ((global::Microsoft.Maui.Controls.BindableObject)scrollView).SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 7);
            ((global::Microsoft.Maui.Controls.BindableObject)scrollView).SetValue(View.MarginProperty,
                                        new global::Microsoft.Maui.Thickness(10));
            ((global::Microsoft.Maui.Controls.BindableObject)scrollView).SetValue(VisualElement.HeightRequestProperty, double.NaN);
            detailsGrid.SetValue(VisualElement.BackgroundColorProperty, lightGoldRodYellow);
            detailsGrid.SetValue(Grid.ColumnDefinitionsProperty, new Microsoft.Maui.Controls.ColumnDefinitionCollection(new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star))));
            detailsGrid.SetValue(Grid.RowDefinitionsProperty, new Microsoft.Maui.Controls.RowDefinitionCollection(new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star))));
            feeAmountStack.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            feeAmountStack.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            customerHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            customerHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            customerHeading.SetValue(Label.TextColorProperty, primary);
            customerHeading.SetValue(Label.TextProperty, "Fee\nAmount");
            feeAmountStack.Children.Add(customerHeading);
            amountDueLabel.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            amountDueLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            amountDueLabel.SetBinding(Label.TextProperty, new Binding("AmountDue", stringFormat: "Rs.{0}"));
            feeAmountStack.Children.Add(amountDueLabel);
            detailsGrid.Children.Add(feeAmountStack);
            receivableBorder.SetValue(Grid.RowProperty, 0);
            receivableBorder.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            receivableBorder.SetValue(Grid.ColumnProperty, 1);
            receivableBorder.SetValue(VisualElement.BackgroundColorProperty, Colors.AliceBlue);
            receivableTap.Tapped += ProcessFeeTapped;
            ((View)receivableBorder).GestureRecognizers.Add(receivableTap);
            receivableMessageLabel.SetValue(View.MarginProperty,
                                                                   new global::Microsoft.Maui.Thickness(2));
            receivableMessageLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            receivableMessageLabel.SetValue(Label.TextColorProperty, primary);
            receivableMessageLabel.SetBinding(Label.TextProperty, new Binding("Receivable", converter: receivableToMessageConverter));
            receivableStack.Children.Add(receivableMessageLabel);
            receivableAmountLabel.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            receivableAmountLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            receivableAmountLabel.SetBinding(Label.TextColorProperty, new Binding("Receivable", converter: receivableToColorConverter));
            receivableAmountLabel.SetBinding(Label.TextProperty, new Binding("Receivable", converter: receivableToSignConverter, stringFormat: "Rs.{0}"));
            receivableStack.Children.Add(receivableAmountLabel);
            receivableBorder.SetValue(Border.ContentProperty, receivableStack);
            detailsGrid.Children.Add(receivableBorder);
            voucherAmountStack.SetValue(Grid.RowProperty, 1);
            voucherAmountStack.SetValue(VisualElement.BackgroundColorProperty, Colors.AliceBlue);
            voucherAmountStack.SetValue(Grid.ColumnProperty, 0);
            voucherAmountHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            voucherAmountHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            voucherAmountHeading.SetValue(Label.TextColorProperty, primary);
            voucherAmountHeading.SetValue(Label.TextProperty, "Voucher\nReceivable Amount");
            voucherAmountStack.Children.Add(voucherAmountHeading);
            receivableGrid.SetValue(Grid.ColumnDefinitionsProperty, new Microsoft.Maui.Controls.ColumnDefinitionCollection(new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.ColumnDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star))));
            receivableGrid.SetValue(Grid.RowDefinitionsProperty, new Microsoft.Maui.Controls.RowDefinitionCollection(new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)), new Microsoft.Maui.Controls.RowDefinition(new Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star))));
            ReceivableBeforeDueDateHeading.SetValue(Grid.RowProperty, 0);
            ReceivableBeforeDueDateHeading.SetValue(Grid.ColumnProperty, 0);
            ReceivableBeforeDueDateHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            ReceivableBeforeDueDateHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
            ReceivableBeforeDueDateHeading.SetValue(Label.TextColorProperty, primary);
            ReceivableBeforeDueDateHeading.SetValue(Label.TextProperty, "before\ndue Date");
            receivableGrid.Children.Add(ReceivableBeforeDueDateHeading);
            ReceivableBeforeDueDateFeeControl.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            ReceivableBeforeDueDateFeeControl.SetValue(Grid.ColumnProperty, 0);
            ReceivableBeforeDueDateFeeControl.SetValue(View.MarginProperty,
                                                       new global::Microsoft.Maui.Thickness(2));
            ReceivableBeforeDueDateFeeControl.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            ReceivableBeforeDueDateFeeControl.SetBinding(Label.TextProperty, new Binding("ReceivableBeforeDueDate", stringFormat: "Rs.{0}"));
            receivableGrid.Children.Add(ReceivableBeforeDueDateFeeControl);
            ReceivableAfterDueDateHeading.SetValue(Grid.RowProperty, 0);
            ReceivableAfterDueDateHeading.SetValue(Grid.ColumnProperty, 1);
            ReceivableAfterDueDateHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            ReceivableAfterDueDateHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
            ReceivableAfterDueDateHeading.SetValue(Label.TextColorProperty, Colors.Red);
            ReceivableAfterDueDateHeading.SetValue(Label.TextProperty, "after\ndue Date");
            receivableGrid.Children.Add(ReceivableAfterDueDateHeading);
            ReceivableAfterDueDateFeeControl.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            ReceivableAfterDueDateFeeControl.SetValue(Grid.ColumnProperty, 1);
            ReceivableAfterDueDateFeeControl.SetValue(View.MarginProperty,
                                                      new global::Microsoft.Maui.Thickness(2));
            ReceivableAfterDueDateFeeControl.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            ReceivableAfterDueDateFeeControl.SetBinding(Label.TextProperty, new Binding("ReceivableAfterDueDate", stringFormat: "Rs.{0}"));
            receivableGrid.Children.Add(ReceivableAfterDueDateFeeControl);
            voucherAmountStack.Children.Add(receivableGrid);
            detailsGrid.Children.Add(voucherAmountStack);
            latePenaltyStack.SetValue(Grid.RowProperty, 1);
            latePenaltyStack.SetValue(Grid.ColumnProperty, 1);
            LatePenaltyHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            LatePenaltyHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            LatePenaltyHeading.SetValue(Label.TextColorProperty, primary);
            LatePenaltyHeading.SetValue(Label.TextProperty, "Late Fee\nPenality");
            latePenaltyStack.Children.Add(LatePenaltyHeading);
            LatePenaltyAmountLabel.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            LatePenaltyAmountLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            LatePenaltyAmountLabel.SetBinding(Label.TextProperty, new Binding("LatePenaltyCharge", stringFormat: "Rs.{0}"));
            latePenaltyStack.Children.Add(LatePenaltyAmountLabel);
            detailsGrid.Children.Add(latePenaltyStack);
            additionalChargesLabel.SetValue(Grid.RowProperty, 2);
            additionalChargesLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            additionalChargesLabel.SetValue(Grid.ColumnProperty, 0);
            additionalChargesLabel.SetValue(Grid.ColumnSpanProperty, 2);
            additionalChargesLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            additionalChargesLabel.SetValue(Label.TextColorProperty, Colors.Red);
            additionalChargesLabel.SetValue(Label.TextProperty, "Additional Charges");
            detailsGrid.Children.Add(additionalChargesLabel);
            FeeChargesCollectionView.SetValue(Grid.RowProperty, 3);
            FeeChargesCollectionView.SetValue(Grid.ColumnProperty, 0);
            FeeChargesCollectionView.SetValue(Grid.ColumnSpanProperty, 2);
            FeeChargesCollectionView.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(10));
            FeeChargesCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AdditionalFeeCharges"));
            FeeChargesCollectionView.SetValue(VisualElement.MaximumHeightRequestProperty, 300d);
            FeeChargesCollectionView.SetValue(ItemsView.EmptyViewProperty, "No additional charges added...");
            additionalChargeTemplate.LoadTemplate = new ms { parentValues = new object[] { this } }.LoadDataTemplate;
            FeeChargesCollectionView.SetValue(ItemsView.ItemTemplateProperty, additionalChargeTemplate);
            detailsGrid.Children.Add(FeeChargesCollectionView);
            historyStack.SetValue(Grid.RowProperty, 4);
            historyStack.SetValue(Grid.ColumnProperty, 0);
            historyStack.SetValue(Grid.ColumnSpanProperty, 2);
            paymentsHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            paymentsHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            paymentsHeading.SetValue(Label.TextColorProperty, primary);
            paymentsHeading.SetValue(Label.TextProperty, "Payments made so far:");
            historyStack.Children.Add(paymentsHeading);
            paymentsLabel.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            paymentsLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            paymentsLabel.SetValue(Label.FontAttributesProperty, FontAttributes.None);
            paymentsLabel.SetBinding(Label.FormattedTextProperty, new Binding("AmountsReceived", converter: currencyHighlighterConverter));
            historyStack.Children.Add(paymentsLabel);
            EditedHeading.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            EditedHeading.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            EditedHeading.SetValue(Label.TextColorProperty, primary);
            EditedHeading.SetValue(Label.TextProperty, "Voucher Changes made so far:");
            historyStack.Children.Add(EditedHeading);
            EditedControl.SetValue(View.MarginProperty, new global::Microsoft.Maui.Thickness(2));
            EditedControl.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            EditedControl.SetValue(Label.FontAttributesProperty, FontAttributes.None);
            EditedControl.SetBinding(Label.FormattedTextProperty, new Binding("EditHistory", converter: currencyHighlighterConverter));
            historyStack.Children.Add(EditedControl);
            detailsGrid.Children.Add(historyStack);
            scrollView.Content = detailsGrid;
            grid.Children.Add(scrollView);
            // End Children
            SetValue(ContentView.ContentProperty, grid);
        }
    }
}
