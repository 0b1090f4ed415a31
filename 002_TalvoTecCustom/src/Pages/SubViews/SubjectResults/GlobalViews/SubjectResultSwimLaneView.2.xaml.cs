using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

public partial class SubjectResultSwimLaneView : IFreezableView
{
}
