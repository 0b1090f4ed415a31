namespace TalvoTec.Custom.Pages.SubPages.AI.RevisionAssistance
{
    /// <summary>
    /// Which of the storyboard's main grids shows the steps (GenericStoryBoardPage.SetMainView):
    /// Vertical is the grid inside the vertical scroll view.
    /// </summary>
    public static class Currentview
    {
        public const int Vertical = 1;
    }
}
