using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using UtilitiesNET;

namespace TalvoTec.Custom.Pages.SubPages.Learning
{
    public partial class LearningContentControlPage : ContentPage, IFreezableView
    {

    }
}
