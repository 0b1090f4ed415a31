/*
 * Session kinds: Chat = 0, Recorded = 1, RealTime = 2.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum SessionTypes
    {
        Chat,
        Recorded,
        RealTime
    }
}
