using System;
using Newtonsoft.Json;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// An enum value as it travels in DTOs: a key naming its type and member, and its display name.
    /// </summary>
    public class EnumInfo
    {
        /// <summary>
        /// "Full.Type.Name.Member", e.g. "ModelsSharedProject.DataModels.Custom.Enums.ClassTestGeneralCategories.WeeklyTest".
        /// </summary>
        public string EnumKey { get; set; }
        public string EnumDisplayName { get; set; }

        /// <summary>
        /// The member part of EnumKey, e.g. "WeeklyTest"; null when EnumKey is null.
        /// </summary>
        [JsonIgnore]
        public string EnumValueString => EnumKey?.Substring(EnumKey.LastIndexOf('.') + 1);

        [JsonIgnore]
        public Enum ActualEnum
        {
            get => GetEnumFromInfo();
            set
            {
                EnumKey = value == null ? null : value.GetType().FullName + "." + value;
                EnumDisplayName = value?.GetDisplayNameFromEnumValue();
            }
        }

        /// <summary>
        /// The value EnumKey names; null when the key is empty or names no known enum member.
        /// </summary>
        public Enum GetEnumFromInfo()
        {
            var split = EnumKey?.LastIndexOf('.') ?? -1;
            if (split <= 0)
                return null;
            var enumType = typeof(EnumInfo).Assembly.GetType(EnumKey.Substring(0, split));
            if (enumType == null || !enumType.IsEnum || !Enum.TryParse(enumType, EnumKey.Substring(split + 1), out var value))
                return null;
            return (Enum)value;
        }

        /// <summary>
        /// Two infos are the same value when they name the same member (EnumKey): a DTO's category
        /// and its subject's list of categories are separate instances after deserialization.
        /// </summary>
        public override bool Equals(object obj) => obj is EnumInfo other && other.EnumKey == EnumKey;

        public override int GetHashCode() => EnumKey?.GetHashCode() ?? 0;
    }
}
