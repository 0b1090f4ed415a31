/*
 * Base view model that raises property-change notifications and can turn selected property values
 * into searchable tags. Derived setters call OnPropertyChanged. When the property's name is listed
 * in TagProperties, its current value is read by reflection and added to Tags before the event
 * fires. Tags only grows: old values stay when a property changes.
 */
using TalvoTec.Custom.AccountTemplates.Interfaces;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.ViewModels
{
    public abstract class BaseInfoViewModel : ISearchableViewModel, INotifyPropertyChanged
    {
        private DateTime? _CreationDateTime;
        private Boolean _IsBusy, _UnseenModel;
        /// <summary>
        /// Points back to the instance itself; JsonIgnore keeps serialization from following this
        /// self-reference.
        /// </summary>
        [JsonIgnore]
        public BaseInfoViewModel SelfRef { get; set; }
        public int ModelId { get; set; }
        public DateTime? CreationDateTime
        {
            get { return _CreationDateTime; }
            set
            {
                _CreationDateTime = value;
                OnPropertyChanged();
            }
        }
        public Boolean IsAnimatableModel { get; set; }
        public Boolean IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                OnPropertyChanged();
            }
        }
        public Boolean UnseenModel
        {
            get => _UnseenModel;
            set
            {
                _UnseenModel = value;
                OnPropertyChanged();
            }
        }
        public List<String> Tags { get; set; } = new List<string>();
        public List<String> TagProperties { get; set; } = new List<string>();

        public BaseInfoViewModel()
        {
            SelfRef = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only properties declared exactly as string, PurchasableItemType, DateTime or
        /// List&lt;string&gt; are tagged; any other type, including a nullable DateTime such as
        /// CreationDateTime, only raises the event. Duplicates are skipped by exact string match.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            if (TagProperties.Contains(propertyName))
            {
                var prop = GetType().GetProperty(propertyName);
                var val = prop.GetValue(this, null);
                if (val != null)
                {
                    if (prop.PropertyType == typeof(String))
                    {
                        if (!Tags.Contains(val.ToString()))
                            Tags.Add(val.ToString());
                    }
                    else if (prop.PropertyType == typeof(PurchasableItemType))
                    {
                        if (!Tags.Contains(val.ToString()))
                            Tags.Add(val.ToString());
                    }
                    else if (prop.PropertyType == typeof(DateTime))
                    {
                        // Dates are tagged in long format with the current culture, e.g. "Monday,
                        // 01 January 2024" in English.
                        var dtStr = ((DateTime)val).ToString("dddd, dd MMMM yyyy");
                        if (!Tags.Contains(dtStr))
                            Tags.Add(dtStr);
                    }
                    else if (prop.PropertyType == typeof(List<string>))
                    {
                        var lStrings = val as List<string>;
                        foreach (var strVal in lStrings)
                        {
                            if (!Tags.Contains(strVal))
                                Tags.Add(strVal);
                        }
                    }
                }
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Always valid here; derived models override this to add their own checks.
        /// </summary>
        public virtual Boolean IsModelValid()
        {
            return true;
        }
    }
}
