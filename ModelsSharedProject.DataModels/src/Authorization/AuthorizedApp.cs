/*
 * Registration record of an app under an account: a name up to 100 characters, a token and secret
 * each at most 32 characters, and the token's expiry time.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Authorization
{
    public class AuthorizedApp
    {
        public int AuthorizedAppId { get; set; }
        [Required]
        public string AccountId { get; set; }
        [Required]
        [StringLength(100)]
        public string Name { get; set; }
        [Required]
        [StringLength(32)]
        public string AppToken { get; set; }
        [Required]
        [StringLength(32)]
        public string AppSecret { get; set; }
        public DateTime TokenExpiration { get; set; }
    }
}
