/*
 * Builds one read-only fee-voucher charge row: a two-column grid of light-blue bordered labels
 * showing a charge type and a formatted amount, bound to the row's binding context.
 * LoadDataTemplate creates the elements and asks FindResource for the converter used on the
 * charge-type label. FindResource searches the new row's own elements, then the shared
 * parentValues, then application resources. parentValues should be filled before LoadDataTemplate
 * runs if resources from enclosing elements are needed.
 */
#pragma warning disable

namespace TalvoTec.Custom.Pages.SubViews.FeeVouchers;

public partial class FeeVoucherViewReadOnly : global::Microsoft.Maui.Controls.ContentView
{
	private sealed partial class ms
	{
		/// <summary>
		/// Enclosing elements searched after the row's own elements; when null, this step is
		/// skipped.
		/// </summary>
		internal object[] parentValues;

		internal object LoadDataTemplate()
		{
			global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid();
			// Two equal star columns split the width evenly, so a 300-unit row gives 150 units to
			// each cell.
			grid.ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(
				new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)),
				new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star)));

			global::TalvoTec.Custom.AccountTemplates.Views.Common.CustomItemBorder chargeTypeBorder = new global::TalvoTec.Custom.AccountTemplates.Views.Common.CustomItemBorder();
			global::Microsoft.Maui.Controls.Grid.SetColumn(chargeTypeBorder, 0);
			chargeTypeBorder.BackgroundColor = global::Microsoft.Maui.Graphics.Colors.AliceBlue;

			global::Microsoft.Maui.Controls.Label chargeTypeLabel = new global::Microsoft.Maui.Controls.Label();
			chargeTypeLabel.FontSize = global::Microsoft.Maui.Controls.Device.GetNamedSize(global::Microsoft.Maui.Controls.NamedSize.Small, typeof(global::Microsoft.Maui.Controls.Label));
			// The path resolves against each row's BindingContext; the converter under the given
			// key produces the displayed text.
			chargeTypeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(
				"AdditionalFeeChargeType",
				converter: (global::Microsoft.Maui.Controls.IValueConverter)FindResource("enumToDisplayConverter", chargeTypeLabel, chargeTypeBorder, grid)));
			chargeTypeBorder.Content = chargeTypeLabel;
			grid.Children.Add(chargeTypeBorder);

			global::TalvoTec.Custom.AccountTemplates.Views.Common.CustomItemBorder amountBorder = new global::TalvoTec.Custom.AccountTemplates.Views.Common.CustomItemBorder();
			global::Microsoft.Maui.Controls.Grid.SetColumn(amountBorder, 1);
			amountBorder.BackgroundColor = global::Microsoft.Maui.Graphics.Colors.AliceBlue;

			global::Microsoft.Maui.Controls.Label amountLabel = new global::Microsoft.Maui.Controls.Label();
			amountLabel.WidthRequest = double.NaN;
			amountLabel.FontSize = global::Microsoft.Maui.Controls.Device.GetNamedSize(global::Microsoft.Maui.Controls.NamedSize.Small, typeof(global::Microsoft.Maui.Controls.Label));
			amountLabel.FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold;
			amountLabel.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			// With stringFormat, an Amount of 250 displays as "Rs.250".
			amountLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(
				"Amount",
				global::Microsoft.Maui.Controls.BindingMode.TwoWay,
				stringFormat: "Rs.{0}"));
			amountBorder.Content = amountLabel;
			grid.Children.Add(amountBorder);

			return grid;
		}

		/// <summary>
		/// Returns the first match; non-VisualElement entries are skipped, and an
		/// XamlParseException is thrown when no source holds the key, including when
		/// Application.Current is null.
		/// </summary>
		private object FindResource(string key, params object[] localParents)
		{
			foreach (object parent in localParents)
			{
				if (parent is global::Microsoft.Maui.Controls.VisualElement element && element.Resources.TryGetValue(key, out object value))
					return value;
			}

			if (parentValues != null)
			{
				foreach (object parent in parentValues)
				{
					if (parent is global::Microsoft.Maui.Controls.VisualElement element && element.Resources.TryGetValue(key, out object value))
						return value;
				}
			}

			if (global::Microsoft.Maui.Controls.Application.Current != null
				&& global::Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(key, out object appValue))
				return appValue;

			throw new global::Microsoft.Maui.Controls.Xaml.XamlParseException($"StaticResource not found for key {key}");
		}
	}
}
