/*
 * Performance metric row that inherits the base view model's tagging and change notification and
 * adds colour hooks that subclasses can override.
 */
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class PerformanceMetricDto : BaseInfoViewModel
    {
        public string Title { get; set; }
        public string Score { get; set; }
        public virtual string TextColor { get; set; }
        public virtual string BorderColor { get; set; }
        public string Category { get; set; }
        public PerformanceMetricTypes? PerformanceMetricType { get; set; }

        /// <summary>
        /// Copies this object into type T through a JSON round trip, so JsonIgnore members are
        /// dropped; the result is null when T does not derive from PerformanceMetricDto.
        /// </summary>
        public PerformanceMetricDto CreateInstance<T>()
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(this)) as PerformanceMetricDto;
        }
    }
}
