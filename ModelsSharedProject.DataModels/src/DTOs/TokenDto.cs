/*
 * Token reply with the token string, its expiry time and the inherited HTTP status code.
 */
using System;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class TokenDto : BaseDto
    {
        public string Token { get; set; }
        public DateTime Expires { get; set; }
    }
}
