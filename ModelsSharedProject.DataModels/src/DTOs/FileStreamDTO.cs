/*
 * Carries only a list of subfolder names, which stays null until set.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class FileStreamDTO
    {
        public List<string> SubFolders { get; set; }
    }
}
