/*
 * Shows a selected branch's staff list, fetched from the server, where an admin can filter by
 * role, search, open a staff member's detail or grades page, and run a data validation report.
 * PreLoadData fetches every branch's staff info and resets the branch picker, whose
 * selection-changed handler does the rest: it sets the app-wide branch, loads the school logo,
 * refreshes the shared Personel collection, reapplies the search and scrolls back to the last
 * tapped person. Detail and grades pages are pushed modally, and their back event re-runs
 * PreLoadData once, guarded by staffItemTapped, so changes made there show on return.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.Utilities.DataValidation;
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.Pages.Registration;

public partial class StaffRegistrationAndInfoPage : ContentPage
{
    /// <summary>
    /// Set just before a modal page is pushed; the back handler reloads only while it is true, then
    /// clears it.
    /// </summary>
    bool staffItemTapped = false;
    /// <summary>
    /// Works over the same Personel collection the list shows, so searching filters what
    /// RenderStaffList last loaded.
    /// </summary>
    CustomSearchEntry<StaffDTO> customSearchEntry;
    MultiBranchStaffInfoDTO MultiBranchStaffInfoDTO;
    StaffMemberModelViewPage staffDetailPage;
    /// <summary>
    /// Kept so the list can scroll back to this person after a reload; it is matched by AuthCode,
    /// not by reference.
    /// </summary>
    StaffDTO lastTappedItem;

    /// <summary>
    /// These strings label the action sheet buttons and are also compared with the chosen button,
    /// so both uses must match exactly.
    /// </summary>
    string SchoolAdmins = "School Admins";
    string Coordinator = "Coordinator";
    string Teachers = "Teachers";
    string PTInstructors = "PT-Instructors";
    string GateKeepers = "Gate-Keepers";
    string Accountants = "Accountant";
    /// <summary>
    /// -1 means no position has been recorded yet.
    /// </summary>
    private int lastTappedtemIndex = -1;
    private int BranchId = -1;

    /// <summary>
    /// Personel is the one collection bound to both the list view and the search entry; it is
    /// refreshed in place rather than replaced, so both bindings stay attached.
    /// </summary>
    StaffInfoBranchViewModel StaffInfoBranchViewModel = new StaffInfoBranchViewModel();

    public StaffRegistrationAndInfoPage(int branchId)
    {
        InitializeComponent();
        BranchId = branchId;
        StaffListView.ItemsSource = StaffInfoBranchViewModel.Personel;
        
        customSearchEntry = new CustomSearchEntry<StaffDTO>(mainSearchEntry, StaffInfoBranchViewModel.Personel);

        NavigatedTo += StaffRegistrationAndInfoPage_NavigatedTo;
    }

    public async Task PreLoadData()
    {
        // Requests staff details for the branch given to the constructor, using the signed-in
        // user's JWT; on a null response the page is left unchanged.
        var response = await StaticReferences.HttpCommsObject.GetEntity<MultiBranchStaffInfoDTO>($"StaffMembers/GetStaffDetailsForAdministratorUsingBranchId/{this.BranchId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response != null)
        {
            MultiBranchStaffInfoDTO = response.Object;

            // With no payload the picker is emptied, which sets the index to -1; the handler
            // ignores that, so the current list stays on screen.
            if (MultiBranchStaffInfoDTO == null)
                BranchPicker.ItemsSource = null;
            else
            {
                BranchPicker.ItemsSource = MultiBranchStaffInfoDTO.Branches;
                // Setting the index fires BranchPicker_SelectedIndexChanged, which loads the logo
                // and renders the staff list for the first branch. The picker keeps index 0 over a
                // new ItemsSource (the XAML sets it too), so it goes through -1 to fire on reloads.
                BranchPicker.SelectedIndex = -1;
                BranchPicker.SelectedIndex = 0;
            }
        }
    }

    private async void StaffRegistrationAndInfoPage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
    }

    private async void BranchPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // -1 comes from the reset in PreLoadData or from an emptied picker; returning here keeps
        // the SelectedItem casts below from running on null.
        if (BranchPicker.SelectedIndex == -1)
            return;
        
        // Update branch centric parameters
        StaticReferences.UpdateCurrentBranchInfo((BranchPicker.SelectedItem as StaffInfoForBranchDTO).BranchId.Value);

        string schoolName = (BranchPicker.SelectedItem as StaffInfoForBranchDTO).SchoolName;
        // Builds RemoteServerUrl + "/Images/" + ImageFolderGUID + "/" + school name + "_Logo.png";
        // for a school named "Oak" the path ends in "/Oak_Logo.png".
        string schoolLogoUrl = StaticReferences.RemoteServerUrl + "/Images"  + "/" +  AppConfig.ImageFolderGUID +  "/" + $"{schoolName}_Logo.png";

        List<StaffDTO> personelList = (BranchPicker.SelectedItem as StaffInfoForBranchDTO).StaffList;

        SchoolImage.Source = ImageSource.FromUri(new Uri(schoolLogoUrl));

        // The new list is loaded first, so RestoreSearch below works on the refreshed collection.
        await RenderStaffList(personelList);
        //----------------------------------------------

        customSearchEntry.RestoreSearch();

        if (lastTappedItem != null)
        {
            // Looks the person up by AuthCode first; if they are gone, it falls back to the saved
            // index, but only while that index is inside the list. With saved index 5 and 4 items
            // left, 5 < 4 fails and nothing scrolls.
            var lastTappedItem1 = StaffInfoBranchViewModel.Personel.Where(s => s.AuthCode == lastTappedItem.AuthCode).FirstOrDefault();
            if (lastTappedItem1 != null)
            {
                StaffListView.ScrollTo(lastTappedItem1, position: ScrollToPosition.Center, animate: false);
            }
            else if (lastTappedtemIndex != -1 && lastTappedtemIndex < StaffInfoBranchViewModel.Personel.Count)
            {
                StaffDTO dto = StaffInfoBranchViewModel.Personel[lastTappedtemIndex];
                StaffListView.ScrollTo(dto, position: ScrollToPosition.Center, animate: false);
            }
        }
    }

    async Task RenderStaffList(List<StaffDTO> personelList)
    {
        // Read but not used by the steps below.
        var colors = PersonHelper.ColorsArray;

        // Seed Tags
        var orderedPersonList = personelList
            .Select(p => { foreach (var tag in p.TagsList) { if (!p.Tags.Contains(tag)) p.Tags.Add(tag); } return p; })
            .ToList();

        // Refresh UI and Maintain Collection View ListItem Position
        await AppHelper.RefreshCollection<StaffDTO>(StaffInfoBranchViewModel.Personel, orderedPersonList);
        //----------------------------------------------------
    }

    // ---------------  FILTER STAFF TYPE
    private async void FilterImage_Tapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender);
        // Returns the text of the tapped button, "Cancel", or null if the sheet is dismissed; any
        // value that matches no branch below falls to the final else.
        string action = await DisplayActionSheet("Choose Staff Type", "Cancel", null, "All", SchoolAdmins, Teachers);

        // Each filter starts from the branch's full StaffList, not from the rows shown, so picking
        // a second filter replaces the first instead of narrowing it.
        List<StaffDTO> personelList = (BranchPicker.SelectedItem as StaffInfoForBranchDTO).StaffList;
        if (action == Coordinator)
        {
            FilterImage.Source = ImageSource.FromFile("filter_on_icon.png");
            // Role values are compared exactly and are case-sensitive.
            await RenderStaffList(personelList.Where(p => p.Role == "SchoolCoordinator").ToList());
        }
        else if (action == SchoolAdmins)
        {
            FilterImage.Source = ImageSource.FromFile("filter_on_icon.png");
            await RenderStaffList(personelList.Where(p => p.Role == "SchoolAdmin").ToList());
        }
        else if (action == Teachers)
        {
            FilterImage.Source = ImageSource.FromFile("filter_on_icon.png");
            await RenderStaffList(personelList.Where(p => p.Role == "Teacher").ToList());
        }
        else if (action == Accountants)
        {
            FilterImage.Source = ImageSource.FromFile("filter_on_icon.png");
        }
        else if (action == PTInstructors)
        {
            FilterImage.Source = ImageSource.FromFile("filter_on_icon.png");
        }
        else if (action == GateKeepers)
        {
            FilterImage.Source = ImageSource.FromFile("filter_on_icon.png");
        }
        else
        {
            // "All", "Cancel" and a dismissed sheet all land here: the icon is reset and the full
            // list is shown again.
            FilterImage.Source = ImageSource.FromFile("filter_icon.png");
            await RenderStaffList(personelList);
        }
    }

    // ---------------  Add Staff
    private async void AddImage_Tapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender);

        // Show busy indicator -------
        mainActivityIndicator.IsRunning = true;

        // Prepare weird calls
        StaffInfoForBranchDTO branchDto = BranchPicker.SelectedItem as StaffInfoForBranchDTO;
        staffItemTapped = true;
        // ToList passes a new list holding the current rows, so later changes to Personel do not
        // alter it.
        StaffItemDetailViewModel StaffItemDetailViewModel = StaffItemDetailViewModel.CreateViewModel(null, StaffInfoBranchViewModel.Personel.ToList<StaffDTO>());

        // Navigate --------
        staffDetailPage = new StaffMemberModelViewPage(branchDto, StaffItemDetailViewModel);
        staffDetailPage.BackButtonPressed += StaffDetailPage_BackButtonPressed; ;
        // The busy indicator stays on until the modal push finishes.
        await Shell.Current.Navigation.PushModalAsync(staffDetailPage);

        // Hide busy indicator -------
        mainActivityIndicator.IsRunning = false;
    }

    void UpdateLastTappedItemIndex()
    {
        if (lastTappedItem != null)
        {
            // IndexOf matches by reference and gives -1 if the person is not in the current list.
            lastTappedtemIndex = StaffInfoBranchViewModel.Personel.IndexOf(lastTappedItem);
        }
    }

    // ---------------  STAFF PROFILE
    private async void NameLabel_Tapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8, Easing.Linear);

        // Show busy indicator -------
        mainActivityIndicator.IsRunning = true;

        // Prepare weird calls
        var label = sender as CustomItemBorder;
        // Each row's CustomItemBorder carries its StaffDTO in AttachedViewModel; if that is not a
        // StaffDTO, nothing below runs.
        StaffDTO staffDTO = label.AttachedViewModel as StaffDTO;

        StaffInfoForBranchDTO branchDto = BranchPicker.SelectedItem as StaffInfoForBranchDTO;
        if (staffDTO != null)
        {
            // Recorded before the push so the reload after Back can scroll back to this row.
            lastTappedItem = staffDTO;
            UpdateLastTappedItemIndex();

            staffItemTapped = true;
            StaffItemDetailViewModel StaffItemDetailViewModel = StaffItemDetailViewModel.CreateViewModel(staffDTO, StaffInfoBranchViewModel.Personel.ToList<StaffDTO>());

            // Navigate --------
            staffDetailPage = new StaffMemberModelViewPage(branchDto, StaffItemDetailViewModel);
            staffDetailPage.BackButtonPressed += StaffDetailPage_BackButtonPressed;
            await Shell.Current.Navigation.PushModalAsync(staffDetailPage);

            // Hide busy indicator -------
            mainActivityIndicator.IsRunning = false;
        }
    }

    private async void mainCustomListView_Tapped(object sender, EventArgs e)
    {
    }

    private async void StaffDetailPage_BackButtonPressed(object sender, EventArgs e)
    {
        // Reloads only after a page pushed from here, then clears the flag so a second event does
        // not fetch again.
        if (staffItemTapped)
        {
            // Reloading resets the picker, which re-renders the list and scrolls back to the last
            // tapped row.
            await PreLoadData();
            staffItemTapped = false;
        }
    }

    private async void RoleLabel_Tapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8, Easing.Linear);

        // Show busy indicator -------
        mainActivityIndicator.IsRunning = true;

        // Prepare weird calls
        var label = sender as CustomItemBorder;
        StaffDTO staffDTO = label.AttachedViewModel as StaffDTO;

        StaffInfoForBranchDTO branchDto = BranchPicker.SelectedItem as StaffInfoForBranchDTO;
        // The helper returns null when no grades page is available; then nothing is pushed and the
        // busy indicator is still hidden below.
        StaffGradesModelViewPage page = await StaffRegistrationHelper.GetStaffGradesPage( staffDTO.ModelId.Value, branchDto.BranchId.Value, staffDTO.Role, staffDTO.FullName );
        if (page != null)
        {
            lastTappedItem = staffDTO;
            UpdateLastTappedItemIndex();

            staffItemTapped = true;

            // Navigate --------
            page.BackButtonPressed += StaffDetailPage_BackButtonPressed;
            await Shell.Current.Navigation.PushModalAsync(page);
        }

        // Hide busy indicator -------
        mainActivityIndicator.IsRunning = false;
    }

    private async void SanityCheckerTapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender);

        int? branchId = (BranchPicker.SelectedItem as StaffInfoForBranchDTO).BranchId;

        // Runs the validation for the selected branch and joins the result lines, one per line.
        List<string> summary = await BranchSanityChecker.RunStaffDataSanity( StaticReferences.RemoteServerUrl, branchId.Value);
        var printStr = string.Join("\n", summary);

        // DisplayAlert returns true when "Copy" is tapped, which copies the same text to the
        // clipboard.
        var result = await Shell.Current.DisplayAlert("Staff Data Validation Summary", printStr, "Copy", "Return");
        if (result)
        {
            await Clipboard.Default.SetTextAsync(printStr);
            await Shell.Current.DisplayAlert("Confirmation", "Report Copied! You can now paste it.", "Ok");
        }
    }
}
