/*
 * Carries an AuthGuid string and an OTP string, neither of them marked as required.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class TwoFADto
    {
        public string AuthGuid { get; set; }
        public string OTP { get; set; }
    }
}
