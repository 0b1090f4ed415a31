/*
 * Groups payment summaries under a title that notifies on change. Payments is an
 * ObservableCollection, so adding or removing items raises collection events, but replacing the
 * whole collection calls no OnPropertyChanged.
 */
using ModelsSharedProject.DataModels.ViewModels;
using System.Collections.ObjectModel;

namespace ModelsSharedProject.DataModels.DTOs.Payments
{
    public class PaymentGroupSummaryDto : BaseInfoViewModel
    {
        private string groupTitle;

        public string GroupTitle
        {
            get => groupTitle;
            set
            {
                groupTitle = value;
                OnPropertyChanged(nameof(GroupTitle));
            }
        }

        public ObservableCollection<PaymentSummaryDto> Payments { get; set; }
    }
}
