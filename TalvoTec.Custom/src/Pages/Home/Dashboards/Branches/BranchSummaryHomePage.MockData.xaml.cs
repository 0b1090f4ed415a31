/*
 * Declares the shared static state for the page's mock data: a mock switch that starts on, two
 * string-keyed lookups that start null, a seeded random source, pools of first and last names, and
 * an empty map of health factors.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.ApplicationModel;
using ModelsSharedProject.DataModels.DTOs;

using TalvoTec.Custom.ViewModels.Dashboards.Branches;


namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches;

public partial class BranchSummaryHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    /// <summary>
    /// Starts true, and only code inside this class can change it because the setter is private.
    /// </summary>
    public static bool UseMockup { get; private set; } = true;

    /// <summary>
    /// Null until assigned, so code that reads it or stakeholderData must check for null first.
    /// </summary>
    public static Dictionary<string, List<BranchSummaryViewModel>> branchData =
        null;

    public static Dictionary<string, List<StakeholderModel>> stakeholderData =
        null;

    /// <summary>
    /// The fixed seed makes every run produce the same sequence of values.
    /// </summary>
    private static Random rand = new Random(1234);

    private static readonly string[] FirstNames = new[]
    {
        "Ali","Sara","Hassan","Ayesha","Usman","Maryam","Bilal",
        "Zainab","Ahmed","Fatima","Hamza","Iqra","Omar",
        "Amna","Taha","Noor","Kashif","Hina","Rizwan","Sana"
    };

    private static readonly string[] LastNames = new[]
    {
        "Khan","Malik","Ahmed","Raza","Sheikh","Butt",
        "Chaudhry","Mirza","Hussain","Rehman","Ali","Akhtar","Farooq","Anwar","Javed","Qureshi"
    };

    /// <summary>
    /// Unlike the two lookups above, this starts as an empty map rather than null.
    /// </summary>
    static Dictionary<string, double> campusHealthFactors =
        new Dictionary<string, double>();
}
