/*
 * Pairs the original enabled flag with the current one; the constructor takes the original value
 * first and the current value second.
 */
namespace ModelsSharedProject.DataModels.DTOs.Learning
{
    public class EnableRecord
    {
        public bool IsEnabledOriginal { get; set; }
        public bool IsEnabledCurrent { get; set; }

        public EnableRecord(bool origRecord, bool newRecord)
        {
            IsEnabledOriginal = origRecord;
            IsEnabledCurrent = newRecord;
        }
    }
}
