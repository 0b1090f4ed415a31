
/*
 * Base page for school pickup lists that binds StudentsCollection to the list view. PreLoadData
 * connects a SignalR hub with the user's token and reads the device location at best accuracy.
 * Subclasses turn each fetched record into a list item through ListModelDelegate and may drop
 * distant ones with IsCloseToBranch, so PreLoadData must finish before items are built. The hub
 * connection is created once and reused, and it is stopped when the user navigates back or away.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages.SubViews;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Maui.Devices.Sensors;
using System.Collections.ObjectModel;
        

using static TalvoTec.Custom.AccountTemplates.StaticReferences;

namespace TalvoTec.Custom.Pages.Pickup;



public abstract partial class SchoolPickupPage : ContentPage
{

    /// <summary>
    /// Created on the first StartHubConnection and kept for the page's lifetime, so later connects
    /// reuse it.
    /// </summary>
    protected HubComms mainHub;
    protected string hubUrl;
    protected LocationHelper CurrentLocationHelper;
    protected Location CurrentLocation;

    public ObservableCollection<ListInfoAppViewModel> StudentsCollection { get; set; } = [];
    public SchoolPickupPage()
    {
        InitializeComponent();
        mainCustomListView.ItemsSource = StudentsCollection;
        mainCustomListView.DataTemplate = "SchoolPickupDataTemplate";
        hubUrl = Application.Current.Resources["ServerWebHubUri"].ToString();
        CurrentLocationHelper = new LocationHelper();
    }
    
    public abstract ListInfoAppViewModel ListModelDelegate<T>(T s);

    public virtual async Task<bool> PreLoadData()
    {
        await StartHubConnection(DataBase.MainUserInfoAccount.JWTToken);
        CurrentLocation = await CurrentLocationHelper.GetCurrentLocation(GeolocationAccuracy.Best);
        return true;
    }

    /// <summary>
    /// Staff roles always pass. Otherwise a missing location fails, and the straight-line distance
    /// in kilometres is compared with the radius divided by 1000; for example, a radius of 500
    /// allows up to 0.5 km.
    /// </summary>
    protected bool IsCloseToBranch(double latitude,double longitude, double pickupRadius)
    {
        // if the current user role is a staff role, dont bother checking
        if (IsCurrentRoleAStaffRole)
        {
            return true;
        }

        if (CurrentLocation == null) { return false; }


        //Check If in range of the address
        var distance = Location.CalculateDistance(CurrentLocation, new Location(latitude, longitude), DistanceUnits.Kilometers);

        if (distance > (pickupRadius / 1000))
        {
            return false;
        }
        return true;
    }

    protected async Task StartHubConnection(string JWT)
    {
        if (mainHub == null)
        {
            mainHub = new HubComms(hubUrl, JWT);
        }
        if (mainHub.ConnectionState == HubConnectionState.Connected)
        {
            return;
        }
        // Any other state, such as connecting or reconnecting, is left alone, so a second connect
        // is never started.
        if (mainHub.ConnectionState == HubConnectionState.Disconnected)
        {
            await mainHub.Connect();
        }
    }

    protected async Task StopHubConnection()
    {
        if (mainHub == null) { return; }
        if (mainHub.ConnectionState == HubConnectionState.Disconnected)
        {
            return;
        }
        if (mainHub.ConnectionState != HubConnectionState.Disconnected)
        {
            await mainHub.Disconnect();
        }
    }

    /// <summary>
    /// Simulates a tap on every item's icon; each item is cast to ParentSchoolPickupItemSubView.
    /// </summary>
    public void mainCallAllImageIcon_Tapped(object sender, EventArgs e)
    {
        foreach (var item in StudentsCollection)
        {
            var currentView = item.Model as ParentSchoolPickupItemSubView;
            currentView.mainImageIcon_Tapped(null,null);
        }
    }



    protected override bool OnBackButtonPressed()
    {
        StopHubConnection();
        return base.OnBackButtonPressed();
    }

    protected virtual  void ContentPage_NavigatedFrom(object sender, NavigatedFromEventArgs e)
    {
        StopHubConnection();
    }
}
