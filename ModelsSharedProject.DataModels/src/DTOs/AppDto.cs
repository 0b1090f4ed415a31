/*
 * Names an app and the DateTime at which its token expires.
 */
using System;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class AppDto
    {
        public string Name { get; set; }

        public DateTime TokenExpiration { get; set; }

    }
}
