/*
 * Meeting request for one app user with a title and two times; nothing checks that EndTime follows
 * StartTime.
 */
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Tuition
{
    public class MeetingRequestDto
    {
        public int AppUserId { get; set; }

        public string Title { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }
}
