/*
 * Contract for views that start a status viewer from an endpoint, a header object and an item
 * template.
 */
namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface IStatusRetrieverView
    {
        void InitializeStatusViewer(string endPoint, object header, string itemsTemplate);
    }
}
