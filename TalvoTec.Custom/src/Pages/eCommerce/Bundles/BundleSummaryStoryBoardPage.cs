/*
 * Makes the bundle summary page a step in a storyboard. Setting StoryBoardHostPage sends alerts
 * and the busy indicator to the host. PreLoadData posts the shared parameters' GradesForBundles to
 * "Grades/RetrieveBundle" with the main account's JWT, and the returned books fill the view. Next
 * and Back always allow moving on.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Shopping;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.eCommerce.Bundles
{
    public class BundleSummaryStoryBoardPage : BundleSummaryPage, IStoryBoardPage
    {
        private GenericStoryBoardPage _StoryBoardHostPage;

        public GenericStoryBoardPage StoryBoardHostPage
        {
            get
            {
                return _StoryBoardHostPage;
            }
            set
            {
                _StoryBoardHostPage = value;
                // Depends on the backing field being set on the line above, because it reads
                // through the getter. A null host would fail on the indicator access below.
                DisplayHelper = StoryBoardHostPage;
                ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
            }
        }

        public View RootView { get; set; }

        private ShoppingBundleParameters _parameters;
        public BundleSummaryStoryBoardPage(ShoppingBundleParameters parameters)
        {
            _parameters = parameters;
            // The host displays this grid as the step's content.
            RootView = mainGrid;
        }
        public async Task<bool> Next()
        {
            return true;
        }

        public async Task<bool> Back()
        {
            return true;
        }

        public async Task PreLoadData(object Model)
        {

            var result = await StaticReferences.HttpCommsObject.PostEntityGetEntity<List<GradeBookShoppingInfoDTO>,
                                                                                     List<BookDTO>>(_parameters.GradesForBundles
                                                                  , "Grades/RetrieveBundle",
                                                                  StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // With no returned list the view and BooksList keep their earlier contents.
            if (result.Object != null)
            {
                this.GenerateViewAndSetBindingContext(result.Object);
            }
        }


    }
}
