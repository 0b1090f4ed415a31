/*
 * Story-board page that only shows setup progress, as a progress bar split into the given number
 * of levels and advanced one level for each Step call.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Authentication;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse
{
    public partial class SetupProgressPage : ContentPage, IStoryBoardPage
    {
        public SetupProgressPage(int numLevels)
        {
            InitializeComponent();
            RootView = mainGrid;
            mainProgressBar.NumLevels = numLevels;
        } //EOConstructor

        public void Step()
        {
            mainProgressBar.ProgressNSteps(1);
        } //EOMethod

        public View RootView { get; set; }
        public GenericStoryBoardPage StoryBoardHostPage { get; set; }

        public async Task<bool> Back()
        {
            // Always returns false on a thread-pool task, so this page never reports that it can
            // move back, and Next below does the same going forward.
            return await Task.Run(() => 
            {
                return false;
            });
        } //EOMethod

        public async Task<bool> Next()
        {
            return await Task.Run(() => 
            {
                return false;
            });
        } //EOMethod

        public async Task PreLoadData(object Model)
        {
            // There is nothing to preload, and the 1 ms delay only lets the method complete
            // asynchronously.
            await Task.Delay(1);
            return;
        } //EOMethod
    } //EOClass
} //EONamespace
