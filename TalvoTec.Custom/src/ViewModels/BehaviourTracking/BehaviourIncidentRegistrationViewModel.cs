/*
 * Keeps a branch's behaviour incidents for display: the full server list sits in AllIncidents and
 * the bound Incidents collection holds only what matches FilterText. Every add, edit or delete
 * sends one request and, on success, shows an alert and calls FetchBehavoiourTrackingData, which
 * reloads AllIncidents and reapplies the current filter. A failed request skips both the alert and
 * the reload.
 */
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.BehaviourTracking;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoTec.Custom.ViewModels.BehaviourTracking
{
    public class BehaviourIncidentRegistrationViewModel : BaseInfoViewModel
    {
        public int BranchId { get; set; }
        /// <summary>
        /// Unfiltered copy of the last successful fetch; filtering always works from this list,
        /// never from Incidents.
        /// </summary>
        public List<BehaviourIncidentDto> AllIncidents = new List<BehaviourIncidentDto>();
        /// <summary>
        /// Cleared and refilled in place by ResetActiveIncidentCollection, so views bound to this
        /// instance stay attached.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BehaviourIncidentDto> Incidents { get; set; } = new();
        public string FilterText { get; set; } = string.Empty;

        public BehaviourIncidentRegistrationViewModel(int branchId)
        {
            BranchId = branchId;
        }

        public async Task FetchBehavoiourTrackingData()
        {
            var iRoute = "BehaviourIncident";
            var iResult = await StaticReferences.HttpCommsObject.GetEntity<List<BehaviourIncidentDto>>(iRoute, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            
            if(iResult.Object!=null)
            {   
                AllIncidents.Clear();
                AllIncidents.AddRange(iResult.Object);
                // Reapplying the stored filter keeps a user's search in effect after a reload; a
                // blank FilterText shows everything.
                FilterIncidents(FilterText);
                OnPropertyChanged(nameof(Incidents));
            }
        }

        public void FilterIncidents(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter) || filter.Length == 0)
            {
                FilterText = string.Empty;
                ResetActiveIncidentCollection(AllIncidents);
                OnPropertyChanged(nameof(Incidents));
                return;
            }

            // The filter is lowered once here and each field is lowered below, so matching ignores
            // case: "High" becomes "high" and matches a Severity of "HIGH".
            FilterText = filter?.ToLowerInvariant() ?? "";

            var iFiltered = AllIncidents.Where(x =>
                (x.StudentName ?? "").ToLower().Contains(FilterText) ||
                (x.StudentGrade ?? "").ToLower().Contains(FilterText) ||
                (x.Type ?? "").ToLower().Contains(FilterText) ||
                (x.Date?.ToString("dd MMM yyyy") ?? "").ToLower().Contains(FilterText) ||
                (x.Severity ?? "").ToLower().Contains(FilterText) ||
                (x.LoggedBy ?? "").ToLower().Contains(FilterText) ||
                (x.ActionTaken ?? "").ToLower().Contains(FilterText) ||
                (x.Status ?? "").ToLower().Contains(FilterText) ||
                (x.IncidentGroupId ?? "").ToLower().Contains(FilterText)
            ).ToList();

            ResetActiveIncidentCollection(iFiltered);

            OnPropertyChanged(nameof(Incidents));
        }

        private void ResetActiveIncidentCollection(List<BehaviourIncidentDto> filtered)
        {
            Incidents.Clear();

            foreach (var item in filtered)
            {
                Incidents.Add(item);
            }
        }

        public async Task AddIncident(BehaviourIncidentDto incident)
        {
            var iRoute = "BehaviourIncident";
            // IsBusy is set for the duration of the post and cleared again whatever the status
            // code.
            incident.IsBusy = true;
            var iResult = await StaticReferences.HttpCommsObject.PostEntity<BehaviourIncidentDto>(incident, iRoute, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            incident.IsBusy = false;

            if (iResult.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "Incident added successfully.", "Ok");
                await FetchBehavoiourTrackingData();
            }
        }

        public async Task DeleteIncident(BehaviourIncidentDto incident)
        {
            var iRoute = "BehaviourIncident";
            // The id sent in the route comes from the cached copy with the same ModelId, not from
            // the passed object.
            var iItem = AllIncidents.Where(x=>x.ModelId==incident.ModelId).FirstOrDefault();

            var iResult = await StaticReferences.HttpCommsObject.DeleteEntity($"{iRoute}/{iItem.ModelId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (iResult.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "Incident deleted successfully.", "Ok");
                await FetchBehavoiourTrackingData();
            }
        }

        public async Task EditIncident(int id, BehaviourIncidentDto updated)
        {
            var iRoute = "BehaviourIncident";
            var iIncident = AllIncidents.FirstOrDefault(x => x.ModelId == id);

            // An id missing from AllIncidents sends no request at all.
            if (iIncident != null)
            {
                // Fields are copied onto the cached instance and that instance is sent, so the
                // body keeps the cached ModelId and the cached item holds the edits before the
                // server answers.
                iIncident.StudentName = updated.StudentName;
                iIncident.StudentGrade = updated.StudentGrade;
                iIncident.StudentId = updated.StudentId;
                iIncident.Type = updated.Type;
                iIncident.Severity = updated.Severity;
                iIncident.LoggedBy = updated.LoggedBy;
                iIncident.Date = updated.Date;
                iIncident.ActionTaken = updated.ActionTaken;
                iIncident.Status = updated.Status;
                iIncident.Notes = updated.Notes;
                iIncident.IncidentGroupId = updated.IncidentGroupId;
                iIncident.UploadIds = updated.UploadIds;
                iIncident.RemovedUploadURLs = updated.RemovedUploadURLs;

                var iResult = await StaticReferences.HttpCommsObject.PutEntity<BehaviourIncidentDto>(iIncident, $"{iRoute}/{iIncident.ModelId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (iResult.IsSuccessStatusCode)
                {
                    await Shell.Current.DisplayAlert("Success", "Incident updated successfully.", "Ok");
                    await FetchBehavoiourTrackingData();
                }
            }
        }
    }
}
