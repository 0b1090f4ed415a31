/*
 * Decides which role selectors (radio buttons or check boxes) are visible and checked for the
 * current user's roles, switches between two visible roles, and supplies lists of message
 * audiences per role. RolesController wraps each selector in a RolesHelper under a fixed role
 * name, then reads StaticReferences.ActiveUserRoles and CurrentRole once at construction.
 * UserRolesPage builds the controller from its radio buttons and raises RoleSet when one becomes
 * checked. UserRolesUpdatePage reuses the base page's controller and locks check boxes that are
 * already checked.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse;
using TalvoTec.Custom.ViewModels.Notifications;

namespace TalvoTec.Custom.Pages.Authentication;

/// <summary>
/// Pairs one selector view with the role name it stands for, so the controller can look selectors
/// up by role string.
/// </summary>
public class RolesHelper<View>
{
    public View ViewElement { get; set; }
    public string Name { get; set; }

    // Method to set the state
    public void SetCheckedState(bool state)
    {
        // Dispatch is on the exact runtime type, so any view whose type is not exactly RadioButton
        // is cast as a CheckBox.
        if (ViewElement.GetType() == typeof(RadioButton))
        {
            (ViewElement as RadioButton).IsChecked = state;
        }
        else
        {
            (ViewElement as CheckBox).IsChecked = state;
        }
    }

    // Method to get the state
    public bool GetCheckedState()
    {
        if (ViewElement.GetType() == typeof(RadioButton))
        {
            return (ViewElement as RadioButton).IsChecked;
        }
        else
        {
            return (ViewElement as CheckBox).IsChecked;
        }
    }
}

public class RolesController
{
    public List<RolesHelper<View>> RoleHelper { get; set; }
    /// <summary>
    /// Rebuilt on each access, so it reflects the views' current IsVisible values rather than a
    /// snapshot.
    /// </summary>
    public List<RolesHelper<View>> ActiveRoleHelper => RoleHelper.Where(r => r.ViewElement.IsVisible)
                                               .ToList();

    public RolesController(View AuditorContentView, View AccountantContentView, View DriverContentView,
                           View CoordinatorContentView, View AdministratorContentView, View TeacherContentView, View ParentContentView)
    {
        InitializeRoleHelper(AuditorContentView, AccountantContentView, DriverContentView, CoordinatorContentView,
                             AdministratorContentView, TeacherContentView, ParentContentView);
        // The helper list must exist before the UI pass, which iterates it.
        InitializeRolesUI();
    }

    private void InitializeRoleHelper(View AuditorContentView,
                                      View AccountantContentView,
                                      View DriverContentView,
                                      View CoordinatorContentView,
                                      View AdministratorContentView,
                                      View TeacherContentView,
                                      View ParentContentView)
    {
        // Names must match the strings held in ActiveUserRoles exactly, e.g. the administrator
        // selector is found only by "SchoolAdmin".
        RoleHelper = new List<RolesHelper<View>>
        {
            new() { ViewElement = AuditorContentView, Name = "Auditor" },
            new() { ViewElement = AccountantContentView, Name = "Accountant" },
            new() { ViewElement = DriverContentView, Name = "Driver" },
            new() { ViewElement = CoordinatorContentView, Name = "SchoolCoordinator" },
            new() { ViewElement = AdministratorContentView, Name = "SchoolAdmin" },
            new() { ViewElement = TeacherContentView, Name = "Teacher" },
            new() { ViewElement = ParentContentView, Name = "Parent" },
        };
    }

    private void InitializeRolesUI()
    {
        // With no roles loaded, every selector is shown but none is checked.
        if (StaticReferences.ActiveUserRoles.Count == 0)
        {
            foreach (var Helper in RoleHelper)
            {
                // This method only ever sets IsVisible to true, so selectors for roles the user
                // lacks keep the visibility they already had.
                Helper.ViewElement.IsVisible = true;
            }
        }
        else
        {
            foreach (string role in StaticReferences.ActiveUserRoles)
            {
                // Role strings with no matching helper are skipped without error.
                var Helper = RoleHelper.Where(r => r.Name == role)
                    .FirstOrDefault();
                if (Helper != null)
                {
                    Helper.ViewElement.IsVisible = true;

                    // Radio buttons are exclusive, so only the one for CurrentRole is checked;
                    // check boxes are checked for every role the user holds.
                    if (Helper.ViewElement.GetType() == typeof(RadioButton))
                    {
                        if (Helper.Name == StaticReferences.CurrentRole)
                        {
                            Helper.SetCheckedState(true);
                        }
                    }
                    else
                    {
                        Helper.SetCheckedState(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches between 2 visible Roles only.
    /// This may not work as expected if more than 2 roles are visible
    /// </summary>
    public bool SwapRoles()
    {
        if (this.ActiveRoleHelper is null)
        {
            return false;
        }
        // Any visible count other than two returns false and changes nothing.
        if (this.ActiveRoleHelper.Count == 2)
        {
            var SelectedRole = this.ActiveRoleHelper.Where(r => r.GetCheckedState());
            if (SelectedRole is not null)
            {
                RolesHelper<View> target = null;
                // If exactly one of the two is checked, it becomes the target and is unchecked; if
                // none or both are checked, target stays null.
                if (SelectedRole.Count() == 1)
                {
                    target = SelectedRole.First();
                    target.SetCheckedState(false);
                }

                // Checks the first visible role that is not the target, then stops. Example:
                // Teacher checked and Parent visible gives Parent checked and Teacher unchecked;
                // with neither checked, the first in list order (Teacher before Parent) gets
                // checked.
                foreach (var Role in ActiveRoleHelper.Where(r => r != target))
                {
                    Role.SetCheckedState(true);
                    break;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public static bool IsRolePresent(string role)
    {
        if (StaticReferences.ActiveUserRoles.Contains(role))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static List<AudienceSelectionViewModel> GetAllAudienceOptions()
    {
        return [new AudienceSelectionViewModel { Title = "Parents", Role = "Parent" },
                    new AudienceSelectionViewModel { Title = "Teachers", Role = "Teacher" },
                    new AudienceSelectionViewModel { Title = "Administrators", Role = "SchoolAdmin" },
                    ];
    }

    /// <summary>
    /// Returns the audiences a user acting in the given role may address, or null when the user
    /// does not hold that role or the role is not SchoolAdmin, SchoolCoordinator or Teacher.
    /// Example: "Teacher" yields Parents and Administrators; "Parent" yields null.
    /// </summary>
    public static List<AudienceSelectionViewModel> GetOtherAudienceAccordingToRole(string role)
    {
        if (IsRolePresent(role))
        {
            // SchoolAdmin omits Administrators, Teacher omits Teachers, and SchoolCoordinator gets
            // all three options.
            if (role == "SchoolAdmin")
            {
                return [new AudienceSelectionViewModel { Title = "Parents", Role = "Parent" },
                            new AudienceSelectionViewModel { Title = "Teachers", Role = "Teacher" },
                            ];
            }
            else if (role == "SchoolCoordinator")
            {
                return [new AudienceSelectionViewModel { Title = "Parents", Role = "Parent" },
                            new AudienceSelectionViewModel { Title = "Teachers", Role = "Teacher" },
                            new AudienceSelectionViewModel { Title = "Administrators", Role = "SchoolAdmin" },
                            ];
            }
            else if (role == "Teacher")
            {
                return [new AudienceSelectionViewModel { Title = "Parents", Role = "Parent" },
                            new AudienceSelectionViewModel { Title = "Administrators", Role = "SchoolAdmin" },
                            ];
            }
            else
            {
                return null;
            }
        }
        else { return null; }
    }
}

public partial class UserRolesPage : ContentPage
{
    public event EventHandler RoleSet;

    RolesController RolesController;
    public UserRolesPage()
    {
        InitializeComponent();
        // InitializeComponent must run first, because it assigns the named radio buttons passed
        // here.
        RolesController = new(
            AuditorContentView: AuditorRadioButton,
            AccountantContentView: AccountantRadioButton,
            DriverContentView: DriverRadioButton,
            CoordinatorContentView: CoordinatorRadioButton,
            AdministratorContentView: AdministratorRadioButton,
            TeacherContentView: TeacherRadioButton,
            ParentContentView: ParentRadioButton);
    }

    public bool CheckAndSwapRoles()
    {
        return RolesController.SwapRoles();
    }

    /// <summary>
    /// Fires only when a button becomes checked, so the matching uncheck of the previous radio
    /// button does not raise RoleSet a second time; the event carries null sender and args.
    /// </summary>
    private void RoleChanged(object sender, CheckedChangedEventArgs e)
    {
        if (e.Value)
        {
            RoleSet?.Invoke(null,null);
        }
    }
}

public class UserRolesUpdatePage : UserRolesCreationPage
{
    public override async Task PreLoadData(object Model)
    {
        // The base preload runs first so the selectors' checked states are set before they are
        // inspected.
        await base.PreLoadData(Model);
        foreach (var HelperRole in RolesController.ActiveRoleHelper)
        {
            // Assumes every visible selector on this page is a CheckBox; checked ones are disabled
            // so existing roles cannot be removed here.
            var Cb = (HelperRole.ViewElement as CheckBox);
            if (Cb.IsChecked)
            {
                Cb.IsEnabled = false;
            }
        }
    }
}
