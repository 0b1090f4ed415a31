/*
 * Supported cities, Basingstoke = 0 to Slough = 2, with no Display names.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{

    public enum Cities
	{
		Basingstoke,
		Cambridge,
        Slough

	}
}
