using System.Collections.Generic;
using System.Security.Principal;

namespace TalvoTec.Custom.AccountTemplates.Interfaces
{
    public interface ISearchableViewModel
    {
        /// <summary>
        /// Tags used to match this view model in searches.
        /// </summary>
        List<string> Tags { get; set; }
    }
}
