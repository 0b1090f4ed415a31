/*
 * Plain account and stakeholder models that carry form and API data with no logic of their own.
 * Data-annotation attributes let the framework's model validation reject requests before the data
 * is used. The one exception is StakeholderModel, whose StakeholderType setter picks a default
 * placeholder photo.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels
{
    public class AddExternalLoginBindingModel
    {
        [Required]
        [Display(Name = "External access token")]
        public string ExternalAccessToken { get; set; }
    }

    public class ResetPasswordViewModel
    {
        public string Username { get; set; }
        public string NewPassword { get; set; }
    }

    public class RegisterBindingModel
    {
        [Required]
        [Display(Name = "User Name")]
        public string Username { get; set; }

        [Display(Name = "Email")]
        public string Email { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// Compare checks that this value equals Password during validation; without Required, an
        /// omitted confirmation is only caught through that comparison.
        /// </summary>
        [DataType(DataType.Password)]
        [Display(Name = "Confirm password")]
        [Compare("Password", ErrorMessage = "The password and confirmation password do not match.")]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Nullable, so a request that leaves the flag out stays distinguishable from an explicit
        /// false.
        /// </summary>
        public bool? IsVirtualUser { get; set; }
    }

    public class RegisterExternalBindingModel
    {
        [Required]
        [Display(Name = "Email")]
        public string Email { get; set; }
    }

    public class RemoveLoginBindingModel
    {
        [Required]
        [Display(Name = "Login provider")]
        public string LoginProvider { get; set; }

        [Required]
        [Display(Name = "Provider key")]
        public string ProviderKey { get; set; }
    }

    public class ExternalLoginViewModel
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string State { get; set; }
    }



    public class ManageInfoViewModel
    {
        public string LocalLoginProvider { get; set; }

        public string Email { get; set; }

        public IEnumerable<UserLoginInfoViewModel> Logins { get; set; }

        public IEnumerable<ExternalLoginViewModel> ExternalLoginProviders { get; set; }
    }

    public class UserInfoViewModel
    {
        public string Email { get; set; }

        public bool HasRegistered { get; set; }

        public string LoginProvider { get; set; }
    }

    public class UserLoginInfoViewModel
    {
        public string LoginProvider { get; set; }

        public string ProviderKey { get; set; }
    }
}

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// Flattened contact card for a stakeholder; Score is kept as display text rather than a
    /// number.
    /// </summary>
    public class StakeholderModel
    {
        private StakeholderTypes stakeholderType;

        public String Name { get; set; }
        public String PhotoUrl { get; set; } = "person_placeholder.png";
        public String Designation { get; set; }
        public String Phone { get; set; }
        public String Email { get; set; }
        public String CampusName { get; set; }
        /// <summary>
        /// Excluded from Newtonsoft serialization, so the metrics never travel with the stakeholder
        /// payload and come back null after a JSON round trip.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<PerformanceMetricDto> PerformanceMetrics { get; set; }
        public StakeholderTypes StakeholderType
        {
            get => stakeholderType;
            // Assigning the type always overwrites PhotoUrl with a placeholder, so a real photo
            // URL must be set after StakeholderType, including in object initializers, or it is
            // lost.
            set
            {
                stakeholderType = value;
                if (StakeholderType == StakeholderTypes.Campus)
                    PhotoUrl = "campus_placeholder.png";
                else
                    PhotoUrl = "person_placeholder.png";
            }
        }
        public String Score { get; set; }
    }
}
