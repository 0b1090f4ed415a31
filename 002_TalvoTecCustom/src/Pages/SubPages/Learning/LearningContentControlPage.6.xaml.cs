using TalvoTec.Custom.Data;
using TalvoTec.Custom.FileManager;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Handler;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Procedures;
using TalvoTec.Custom.Media;
using TalvoTec.Custom.Controls;
using TalvoTec.Custom.Validation;
using UtilitiesNET;
using TalvoTec.Custom.Dialog;
using TalvoTec.Custom.UserSession;
using TalvoTec.LogStuff;

namespace TalvoTec.Custom.Pages.SubPages.Learning
{
    public partial class LearningContentControlPage : ContentPage, IFreezableView
    {

    }
}
