using System;

namespace TalvoTec.Pages.StoryBoards.FirstUse;

/// <summary>
/// One row of a selectable list: the item, the date entered for it and whether it is switched on.
/// </summary>
public class SelectableData<T>
{
    public T Data { get; set; }
    public DateTime Date { get; set; }
    public bool Selected { get; set; }
}
