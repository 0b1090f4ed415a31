/*
 * Supported countries; UnitedKingdom = 1 displays as "United Kingdom".
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
	public enum Countries
	{
		Pakistan,
		[Display(Name = "United Kingdom")]
		UnitedKingdom,
	}
}
