using ModelsSharedProject;

namespace TalvoTec.Custom.ModelControllers
{
    /// <summary>
    /// Static HTTP helpers for the model pages; the key is given as text and must parse to an int.
    /// </summary>
    public class ModelControllerHelper
    {
        /// <summary>
        /// Get the latest model from the server
        /// </summary>
        /// <returns></returns>
        public static async Task<T> GetLatestServerModelInfo<T>(string endPoint, string modelPK, string JWTToken)
        {
            // A key that is not an int, for example "abc", sends no request and returns
            // default(T).
            if (int.TryParse(modelPK, out int modelPKInt))
            {
                return (await AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<T>
                                                                            (endPoint + modelPKInt, JWTToken)).Object;
            }
            return default;
        }

        /// <summary>
        /// Upload a model to the database via HTTP Comms relay
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static async Task<HttpResponseMessage> PostModelInfoToServer<T>(T model, string endPoint, string JWTToken)
        {
            HttpResponseMessage response = await AccountTemplates.StaticReferences.HttpCommsObject.PostEntity(model, endPoint, JWTToken);
            // Any non-success status turns into null, so callers cannot see the failure code.
            return response.IsSuccessStatusCode ? response : null;
        }

        /// <summary>
        /// Update model at server
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="DisplayHelper"></param>
        /// <returns></returns>
        public static async Task<HttpResponseMessage> UpdateModelAtServer<T>(T Model, Page DisplayHelper, string endPoint, string modelPK, string JWTToken)
        {
            // A null model or a key that is not an int sends nothing and returns null.
            if (Model is null) return null;
            if (Int32.TryParse(modelPK, out int modelPKInt))
            {
                var responseMessage = await AccountTemplates.StaticReferences
                                                        .HttpCommsObject.PutEntity(Model, endPoint + modelPKInt, JWTToken);
                // Only 200 counts as success; other 2xx codes such as 204 return null.
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                    return responseMessage;
            }
            return null;
        }

        /// <summary>
        /// delete the model from the server
        /// </summary>
        /// <param name="DisplayHelper"></param>
        /// <returns>0 for no action or failure and 2 for success</returns>
        public static async Task<int> DeleteModelFromServer(Page DisplayHelper, string endPoint, string modelPK, string JWTToken)
        {
            if (int.TryParse(modelPK, out int modelPKInt))
            {
                var responseMessage = await AccountTemplates.StaticReferences.HttpCommsObject.DeleteEntity(endPoint + modelPKInt, JWTToken);
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                    return 2;
            }
            return 0;
        }
    }
}
