/*
 * A segmented progress bar: setting NumLevels rebuilds the grid with one label per equal column
 * and resets the step, and ProgressNSteps paints the next N labels in the Primary color.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
  public partial class CustomProgressBar : ContentView
  {
    private int _NumLevels;

    public int NumLevels
    {
      get
      {
        return _NumLevels;
      }
      set
      {
        _NumLevels = value;

        // Initialize reads NumLevels, so the field must be assigned first.
        Initialize();

        OnPropertyChanged();
      }
    }

    public int CurrentStep { get; set; }

    List<Label> bars = new List<Label>();

    public CustomProgressBar()
    {
      InitializeComponent();
    }

    void Initialize()
    {
      mainGrid.Children.Clear();
      mainGrid.RowDefinitions.Clear();
      mainGrid.ColumnDefinitions.Clear();

      bars.Clear();

      // A rebuilt bar always starts with no segments filled.
      CurrentStep = 0;

      for(int i=0; i < NumLevels; i++)
      {
        Label l = new Label()
        {
          Margin = 2,
          ZIndex = 1000,
          HorizontalOptions = LayoutOptions.Fill,
        };

        mainGrid.ColumnDefinitions.Add(new ColumnDefinition());

        mainGrid.Children.Add(l);

        Grid.SetColumn(l, i);
        Grid.SetRow(l, 0);

        bars.Add(l);
      }
    }

    public void ProgressNSteps(int N=1)
    {
      if(CurrentStep > NumLevels)
        return;

      // The bars.Count bound caps painting: with 4 levels, step 3 and N=2, only index 3 is
      // colored, and CurrentStep becomes 5.
      for(int i=CurrentStep; i < CurrentStep+N && i < bars.Count; i++)
      { 
        bars[i].BackgroundColor = StaticReferences.GetTargetColor("Primary");
      }

      CurrentStep += N;
    }
  }
}
