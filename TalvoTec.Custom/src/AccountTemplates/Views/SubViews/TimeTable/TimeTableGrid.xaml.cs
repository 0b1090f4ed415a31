/*
 * Lays out timetable periods in a seven-column grid, one TimeTablePeriodItemView per cell, each
 * bound to its period view model. The caller passes the periods flattened in row-major order, so
 * consecutive groups of seven fill one row.
 */
using TalvoTec.Custom.ViewModels.TimeTable;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.TimeTable;

public partial class TimeTableGrid : ContentView
{
    public TimeTableGrid()
    {
        InitializeComponent();
    }
    public void CreateTimeTableRows(List<TimeTablePeriodViewModel> organizedPeriods)
    {
        mainGrid.Children.Clear();
        mainGrid.RowDefinitions.Clear();

        // Integer division: 14 periods give 2 rows, and 15 also give 2, so the fifteenth period
        // gets no cell.
        int rowCount = organizedPeriods.Count/7;
        
        for (int row = 0; row < rowCount; row++)
        {
            // Children and RowDefinitions are cleared, so each call rebuilds the rows from scratch.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            for (int col = 0; col < 7; col++)
            {
                // Row-major index into the flat list: row 1, column 3 reads period 10.
                int periodNumber = row * 7 + col;

                var periodView = new TimeTablePeriodItemView
                {
                    BindingContext = organizedPeriods[periodNumber]
                };

                Grid.SetRow(periodView, row);
                Grid.SetColumn(periodView, col);

                mainGrid.Children.Add(periodView);
            }
        }
    }
   
}
