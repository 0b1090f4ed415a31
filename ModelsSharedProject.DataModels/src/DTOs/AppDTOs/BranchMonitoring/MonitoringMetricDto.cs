/*
 * Bindable description of one monitoring metric. Each setter stores its value and then calls
 * OnPropertyChanged from BaseInfoViewModel with its own property name, so bound views refresh. By
 * default the range is 0 to 100 and the metric is not inverted.
 */
using ModelsSharedProject.DataModels.ViewModels;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.BranchMonitoring
{
    public class MonitoringMetricDto : BaseInfoViewModel
    {
        String _MetricValue;
        String _MetricName;
        String _Thresholds;
        /// <summary>
        /// Starts false, but being nullable it can also be set to null, which is a third state
        /// distinct from false.
        /// </summary>
        bool? _IsInvertedMetric = false;
        float _MinValue = 0;
        float _MaxValue = 100;

        public string MetricValue
        {
            get { return _MetricValue; }
            set
            {
                // The notification fires on every set, even when the value is unchanged.
                _MetricValue = value; 
                OnPropertyChanged(nameof(MetricValue)); 
            }
        }

        public string MetricName 
        { 
            get { return _MetricName; } 
            set { _MetricName = value;
                OnPropertyChanged(nameof(MetricName));
            } 
        }
        
        public string Thresholds 
        { 
            get { return _Thresholds; } 
            set {  _Thresholds = value;
                OnPropertyChanged(nameof(Thresholds));
            }
        }

        public bool? IsInvertedMetric
        {
            get { return _IsInvertedMetric; }
            set {  _IsInvertedMetric = value;
                OnPropertyChanged(nameof(IsInvertedMetric));
            }
        }

        public float MinValue
        {
            get { return _MinValue; }
            set {_MinValue = value;
                OnPropertyChanged(nameof(MinValue));
            }
        }
        
        public float MaxValue
        {
            get { return _MaxValue; }
            set {_MaxValue = value;
                OnPropertyChanged(nameof(MaxValue));
            }
        }



    }
}
