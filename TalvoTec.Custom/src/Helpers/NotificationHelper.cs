/*
 * Reads and updates notification state through the Users endpoints, authenticating each call with
 * the main account's JWT from StaticReferences.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using ModelsSharedProject.DataModels.DTOs;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Helpers
{
    public static class NotificationHelper
    {
        /// <summary>
        /// Builds the path from the type argument's name, so T of Order requests
        /// Users/ShouldNotifyUserSimple/Order; a success status lights the button's indicator and
        /// any other status clears it.
        /// </summary>
        public static async Task GetNotificationStatus<T>(string role, CustomImageButton button)
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity($"Users/ShouldNotifyUserSimple/{typeof(T).Name}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
            {
                button.IndicateNotification();
            }
            else
            {
                button.DeIndicateNotification();
            }
        }

        /// <summary>
        /// Posts the model id and name as a ModelReadStatusDto to Users/UpdateModelStatus.
        /// </summary>
        public static async Task UpdateRemoteNotificationStatus(int modelId, string modelName)
        {
            var httpResponse = await StaticReferences.HttpCommsObject.PostEntity<ModelReadStatusDto>(new ModelReadStatusDto {ModelId = modelId, ModelName = modelName },
                "Users/UpdateModelStatus", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        }
    }
}
