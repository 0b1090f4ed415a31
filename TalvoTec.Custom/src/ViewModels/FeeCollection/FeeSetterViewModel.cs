/*
 * Lets a user edit the monthly fee of each grade in a branch and send them all to the server in
 * one request. FeeSetterViewModel holds the branch id and the list of FeeSetterGradeViewModel
 * rows. Its Save command packs each row into a grade-level and fee pair, posts the batch and then
 * shows a success or error alert. Each row raises change notifications for its grade level and fee
 * so that edits reach bound controls.
 */
using ModelsSharedProject.DataModels.ViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using TalvoTec.Custom.AccountTemplates;
using System.Windows.Input;
using System.Linq;

namespace TalvoTec.Custom.ViewModels.FeeCollection
{
    public class FeeSetterViewModel : BaseInfoViewModel
    {
        private int _BranchId;
        public int BranchId
        {
            get => _BranchId;
            set
            {
                _BranchId = value;
                OnPropertyChanged(nameof(BranchId));
            }
        }

        public List<FeeSetterGradeViewModel> GradeFeeSetterList { get; set; }
        public ICommand Save { get; set; }

        public FeeSetterViewModel()
        {
            // Always enabled. GradeFeeSetterList must be set before Save runs, because Select is
            // called on it.
            Save = new Command(UpdateFeeAtServer, () => true);
        }

        private async void UpdateFeeAtServer()
        {
            IsBusy = true;

            // One pair per row in list order, and a null MonthlyFee is sent as null in its pair.
            var dto = new FeeSetterDto()
            {
                BranchId = BranchId,
                GradeFeeList = GradeFeeSetterList.Select(g => Tuple.Create(g.GradeLevel, g.MonthlyFee)).ToList()
            };

            var response = await StaticReferences.HttpCommsObject.PostEntity(dto, $"Grades/SetGradeFees", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "Monthly fee updated successfully.", "Ok");
            }
            else
            {
                await Shell.Current.DisplayAlert("System Error", "Could not update Monthly fee. Please try later.", "Ok");
            }

            // IsBusy is cleared only after the user dismisses the alert.
            IsBusy = false;
        }
    }

    public class FeeSetterGradeViewModel : BaseInfoViewModel
    {
        private string _GradeLevel;
        public string GradeLevel
        {
            get => _GradeLevel;
            set
            {
                _GradeLevel = value;
                OnPropertyChanged(nameof(GradeLevel));
            }
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            // Unlike the other properties, Name raises no change notification, so later changes do
            // not refresh bound controls.
            set => _Name = value;
        }

        private double? _MonthlyFee;
        public double? MonthlyFee
        {
            get => _MonthlyFee;
            set
            {
                _MonthlyFee = value;
                OnPropertyChanged(nameof(MonthlyFee));
            }
        }
    }
}
