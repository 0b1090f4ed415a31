/*
 * Database model that links a GUID string to a model by name and an optional numeric id.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System;

namespace ModelsSharedProject.DataModels.Custom;

    public class ModelGuid : DataBaseModel
    {
        public string Guid { get; set; }
        public string ModelName { get; set; }
        public int? ModelId { get; set; }
    }
