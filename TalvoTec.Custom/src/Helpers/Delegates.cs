/*
 * Declares ListModelDel, which maps a T to a ListInfoAppViewModel.
 */
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace TalvoTec.Custom.Helpers
{
    public delegate ListInfoAppViewModel ListModelDel<T>(T s);
    

}
