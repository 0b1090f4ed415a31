using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Models;

namespace TalvoTec.Custom.Pages.SubPages.Learning;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
}
