using TalvoTec.Custom.AccountTemplates.Data;
using TalvoTec.Custom.Enums.Calendar;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels;
using UtilitiesNET.Interfaces;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

public partial class SubjectResultSwimLaneView : IFreezableView
{
}
