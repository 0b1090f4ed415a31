/*
 * Contract for one step of a storyboard hosted by GenericStoryBoardPage. It supplies a root view,
 * preloads data from a model object, and reports Next and Back moves as bool tasks.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using TalvoTec.Custom.Pages.StoryBoards;

namespace TalvoTec.Custom.Interfaces;


public interface IStoryBoardPage
{
    public View RootView { get; }

    public Task<bool> Next();

    public Task<bool>  Back();

    public GenericStoryBoardPage StoryBoardHostPage { get; set; }

    public Task PreLoadData(object Model);
}
