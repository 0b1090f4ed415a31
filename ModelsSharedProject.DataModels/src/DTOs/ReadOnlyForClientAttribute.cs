using System;

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// Marks a DTO property that the server fills and the client only reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyForClientAttribute : Attribute
    {
    }
}
