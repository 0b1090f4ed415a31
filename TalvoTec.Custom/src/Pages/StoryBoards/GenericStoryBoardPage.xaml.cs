using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.Pages.StoryBoards;

public partial class GenericStoryBoardPage : ContentPage, IFreezableView
{
}
