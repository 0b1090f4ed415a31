/*
 * Leave request states; Rejected = 2 displays as "Not Approved".
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
	public enum LeaveApplicationStatus
	{
		Pending,
		Approved,
		[Display(Name = "Not Approved")]
		Rejected
	}
}
