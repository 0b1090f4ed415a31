/*
 * Lets the user edit the grade-to-percentage mappings of a GradeDTO and posts them back to a given
 * endpoint. The static FetchDataAndPresentGradeMapper loads the DTO and pushes the page. When the
 * model has no maps and a grade id is given, it falls back to that grade's mapping. The
 * constructor loads the DTO's maps into an observable collection bound to the list. Collection
 * events hook each added map's PropertyUpdated, so edits reveal the confirm button. Focus and text
 * handlers validate entries as the user types, and ConfirmClicked reruns the checks, posts the
 * maps that have a grade, and pops the page.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates;
using ClientLibrariesNET;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.ViewModels;


namespace TalvoTec.Custom.Pages.SubPages;

public partial class GradeMappingPage : ContentPage
{
    /// <summary>
    /// When true, Entry_TextChanged returns before its range check.
    /// </summary>
    private bool _InternalOperation;
    
    #region Declarations

    private ObservableCollection<GradeMap> GradeMappings = new ObservableCollection<GradeMap>();
    
    private GradeDTO GradeDTO;

    private List<GradeMap> OriginalGradeMappings;

    private string PostEndPoint;

    #endregion

    #region Constructors

    public GradeMappingPage(GradeDTO gradeDTO, string postEndPoint, bool enableConfirmButton = false)
    {
        InitializeComponent();

        GradeMappingCollection.ItemsSource = GradeMappings;
        OriginalGradeMappings = gradeDTO.GradeMaps;
        GradeDTO = gradeDTO;
        PostEndPoint = postEndPoint;
        ConfirmButton.IsVisible = enableConfirmButton;

        // Subscribed before the refresh below, so maps the refresh adds get their PropertyUpdated
        // hooked through the Add branch of the handler.
        GradeMappings.CollectionChanged += GradeMappings_CollectionChanged;
        NavigatedTo += GradeMappingPage_NavigatedTo;
        AppHelper.RefreshCollection(GradeMappings,OriginalGradeMappings);
    }

    private void GradeMappingPage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        // The back image is shown only when the page sits on the modal stack, where
        // BackImage_Tapped's PopModalAsync applies.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
            BackImage.IsVisible = true;
    }

    private void GradeMappings_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Only the first entry of NewItems or OldItems is read, and actions other than Add and
        // Remove leave subscriptions as they are.
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            (e.NewItems[0] as GradeMap).PropertyUpdated += Map_PropertyUpdated;
        }
        else if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
        {
            (e.OldItems[0] as GradeMap).PropertyUpdated -= Map_PropertyUpdated;
        }
    }

    #endregion

    #region EventHandlers

    private void Map_PropertyUpdated(object? sender, EventArgs e)
    {
        ConfirmButton.IsVisible = true;
    }
    

    private void NewItemTapped(object sender, TappedEventArgs e)
    {
        GradeMappings.Add(new GradeMap());
        ConfirmButton.IsVisible = true;
    }

    private async void ConfirmClicked(object sender, EventArgs e)
    {
        // Rows with an empty grade are dropped from the save. For example, three rows with one
        // blank grade post two maps. If every grade is blank, the checks below are skipped and an
        // empty list is posted.
        var validGradeMaps = GradeMappings.Where(g => !String.IsNullOrEmpty(g.Grade)).ToList();
        if (validGradeMaps.Count > 0)
        {
            // EnsureGrades called without an entry returns the uniqueness result without showing
            // an alert.
            if (!await EnsurePercentages()) return;
            if (!await EnsureGrades()) return;

            // With at least one graded row, this alert fires when each graded row has a null
            // percentage.
            if (GradeMappings.All(g => String.IsNullOrEmpty(g.Grade) || g.Percentage is null))
            {
                await Shell.Current.DisplayAlert("Data Empty","Please enter valid mappings.","Ok");
                return;
            }
            
        }

        GradeDTO.GradeMaps = validGradeMaps;
        
        // The post carries the main account's JWT, and only the status code is checked.
        if((await StaticReferences.HttpCommsObject.PostEntity(GradeDTO,PostEndPoint,Token: StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).IsSuccessStatusCode)
        {
            await Shell.Current.DisplayAlert("Success","Grade Mappings have been updated successfully.","Ok");
            // Lets listeners on the DTO react to the saved maps.
            GradeDTO.RaiseGradeMapUpdatedEvent();
        }
        else
            await Shell.Current.DisplayAlert("Operation Failed","Grade Mappings could not be updated.\nPlease try again later.","Ok");
        // The page is popped whether the post succeeded or failed.
        await Shell.Current.Navigation.PopAsync();
    }
    

    private void DeleteTapped(object? sender, TappedEventArgs e)
    {
        // The tapped image carries its row's GradeMap as AttachedViewModel, which identifies the
        // row to remove.
        var gradeMap = (sender as AccountTemplates.Views.Common.CustomImage).AttachedViewModel as GradeMap;
        GradeMappings.Remove(gradeMap!);
        ConfirmButton.IsVisible = true;
    }

    private async void PercentageUnfocused(object? sender, FocusEventArgs e)
    {
        // An empty entry is not checked, so the user can clear a value without an alert.
        if (String.IsNullOrEmpty((sender as Entry).Text)) return;
        await EnsurePercentages();
    }

    private async Task<bool> EnsurePercentages()
    {
        if (!GradeMap.CheckPercentageLevel(GradeMappings))
        {
            await Shell.Current.DisplayAlert("Percentage Ordering","Please ensure that percentages are ordered according to their grade levels.","Ok");
            return false;
        }

        return true;
    }

    private async void GradeUnfocused(object? sender, FocusEventArgs e)
    {
        var entry = sender as Entry;
        if(String.IsNullOrEmpty(entry.Text)) return;
        await EnsureGrades(entry);
        await EnsurePercentages();
    }

    /// <summary>
    /// Works in two modes. Without an entry, it runs a silent uniqueness check over all rows. With
    /// an entry, it checks and consolidates repeats of that entry's text, and alerts on failure.
    /// </summary>
    private async Task<bool> EnsureGrades(Entry entry = null)
    {
        if (entry is null)
            return GradeMap.CheckGradeUniqueness(GradeMappings);

        if (!GradeMap.CheckAndConsolidateGradeRepetition(GradeMappings,entry.Text))
        {
            await Shell.Current.DisplayAlert("Grade Repetition","Please use unique grades labels","Ok");
            return false;
        }

        return true;
    }

    private async void Entry_TextChanged(object? sender, TextChangedEventArgs e)
    {
        var entry = sender as Entry;
        if (string.IsNullOrEmpty(entry.Text) || _InternalOperation) return;
        // For example, "150" alerts and sets the text to "100", which raises this handler again
        // and passes. "abc" alerts and clears the text, and the next call returns early at the
        // empty check.
        if (Double.TryParse((sender as Entry)?.Text, out double dd))
        {
            if (dd < 0 || dd > 100)
            {
                await Shell.Current.DisplayAlert("Percentage Error","Please ensure that percentages are between 0-100.","Ok");
                if (dd < 0)
                {
                    entry.Text = "0";
                }
                else if (dd > 100)
                {
                    entry.Text = "100";
                }
            }
        }
        else
        {
            await Shell.Current.DisplayAlert("Percentage Error","Please ensure that percentages are numbers between 0-100.","Ok");
            entry.Text = null;
        }

    }
    

    /// <summary>
    /// Freezes the current modal view while loading and unfreezes it on each return path. It
    /// returns null when either fetch yields no object.
    /// </summary>
    public static async Task<GradeDTO> FetchDataAndPresentGradeMapper(string getEndPoint, string setEndPoint, int? gradeId, int? modelId)
    {
        ModelViewPage.CurrentModalViewPage?.FreezeUI();
        // modelId is appended straight to the endpoint, so a null modelId appends nothing.
        var res = await StaticReferences.HttpCommsObject.GetEntity<GradeDTO>(getEndPoint+modelId,
            Token: StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        var enableConfirmationButton = true;
        if (res.Object is not null)
        {
            if ((res.Object.GradeMaps is null || res.Object.GradeMaps.Count == 0) && gradeId.HasValue)
            {
                // The fallback response belongs to the grade rather than the model, so the first
                // response's ModelId is restored onto it before saving.
                var backupModelId = res.Object.ModelId;
                res = await StaticReferences.HttpCommsObject.GetEntity<GradeDTO>(
                    "Grades/GetGradeMapping/" + gradeId, Token: StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (res.Object is null)
                {
                    ModelViewPage.CurrentModalViewPage?.UnFreezeUI();
                    return null;
                }
                res.Object.ModelId = backupModelId;
            }

            // The confirm button is always enabled here.
            await Shell.Current.Navigation.PushAsync(new GradeMappingPage(res.Object, setEndPoint,enableConfirmationButton));
            ModelViewPage.CurrentModalViewPage?.UnFreezeUI();
            return res.Object;
        }
        ModelViewPage.CurrentModalViewPage?.UnFreezeUI();
        return null;
    }

    #endregion

    
    protected async void BackImage_Tapped(object sender, TappedEventArgs e)
    {
        await Shell.Current.Navigation.PopModalAsync();
            
    }
}
