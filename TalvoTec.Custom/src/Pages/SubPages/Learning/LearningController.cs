namespace TalvoTec.Custom.Pages.SubPages.Learning;

/// <summary>
/// Route parts of the school portal's learning controller, as the learning pages put them
/// together: controllerName/apiKey[/RouteFromTeachers]/Route...
/// </summary>
public static class LearningController
{
    public const string controllerName = "Learning";
    public const string apiKey = "App";
    public const string RouteFromTeachers = "Teachers";

    public const string RouteGetSchools = "GetSchools";
    public const string RouteGetClassLevels = "GetClassLevels";
    public const string RouteGetSubjects = "GetSubjects";
    public const string RouteGetTopics = "GetTopics";
    public const string RouteGetTutorialOptions = "GetTutorialOptions";
    public const string RouteGetTutorials = "GetTutorials";
    public const string RoutePurchaseLearningCredit = "PurchaseLearningCredit";
    public const string RouteUpdateContentStatus = "UpdateContentStatus";
}
