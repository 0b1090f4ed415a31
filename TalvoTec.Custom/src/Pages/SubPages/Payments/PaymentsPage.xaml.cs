/*
 * Fetches the signed-in user's payment summaries, groups them by GroupId and shows the groups in
 * the page's collection view. The constructor only builds the UI; the list fills once PreLoadData
 * is awaited.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using ModelsSharedProject.DataModels.DTOs.Payments;
using System.Collections.ObjectModel;
using static TalvoTec.Custom.AccountTemplates.StaticReferences;

namespace TalvoTec.Custom.Pages.SubPages.Payments;

public partial class PaymentsPage : ContentPage
{
    public PaymentsPage()
    {
        this.InitializeComponent();
    }

    public async Task PreLoadData()
    {
        // The request uses the main account's JWT token. A null Object leaves the current
        // ItemsSource untouched.
        var PaymentsFromServer = await HttpCommsObject.GetEntity<List<PaymentSummaryDto>>("Users/GetPaymentsForUser", DataBase.MainUserInfoAccount.JWTToken);

        // CheckLoad
        if (PaymentsFromServer.Object is not null)
        {
            // Group payments by the GroupId
            var groupedPayments = new ObservableCollection<PaymentGroupSummaryDto>();

            foreach (var groupedItem in PaymentsFromServer.Object.GroupBy(p => p.GroupId))
            {
                // GroupBy groups are never empty, so the fallback applies only when the first
                // payment's GroupTitle is null.
                var groupTitle = groupedItem.FirstOrDefault()?.GroupTitle ?? "Unknown Group";

                // Create a PaymentGroupSummaryDto to represent the group
                PaymentGroupSummaryDto paymentGroup = new()
                {
                    Payments = new ObservableCollection<PaymentSummaryDto>(groupedItem.ToList()),
                    GroupTitle = groupTitle // Group title to display
                };

                groupedPayments.Add(paymentGroup);
            }


            // Assigning replaces the previous groups, so repeated calls refresh the list rather
            // than append to it.
            paymentsCollectionView.ItemsSource = groupedPayments;
        }
    }
}
