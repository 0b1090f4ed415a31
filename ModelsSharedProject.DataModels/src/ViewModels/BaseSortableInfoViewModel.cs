/*
 * Adds table rendering and sorting on top of the tagging base model. Each raised property change
 * records a mapping from the property's display name to its property name. ColumnNames, a list of
 * property names, picks which mapped properties are sortable. Headers and HTML rows are produced
 * from the same mapping, so a property shows up only after it has raised a change at least once.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.ViewModels
{
    public class BaseSortableInfoViewModel : BaseInfoViewModel, ISortableViewModel, IHtmlRenderingViewModel
    {
        public Dictionary<String, String> PropToNameMapping { get; set; } = new Dictionary<string, string>();
        public List<String> ColumnNames { get; set; } = new List<String>();

        public override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Runs after the base call, so tags and the event are handled before the display-name
            // mapping is recorded; the first property to claim a display name keeps it.
            AddPropertyToDictionary(propertyName);
        }

        private void AddPropertyToDictionary(string propertyName)
        {
            var displayText = AppEnums.GetDisplayName(this, propertyName);
            if (!PropToNameMapping.ContainsKey(displayText))
                PropToNameMapping.Add(displayText, propertyName);
        }

        /// <summary>
        /// Default rendering HTML-encodes the value; overrides can format it per property name.
        /// </summary>
        protected virtual String GetPropertyStringValue(Object propValue, String propName)
        {
            return WebUtility.HtmlEncode(propValue.ToString());
        }

        public virtual List<String> GetSortColumnNames()
        {
            // Returns display names, not property names, in the dictionary's enumeration order.
            return PropToNameMapping.Where(k=>ColumnNames.Contains(k.Value)).Select(k=>k.Key).ToList();
        }

        public virtual List<String> GetHtmlHeadersForDisplay(List<String> targetColumns)
        {
            var retStr = new List<String>();
            // Target columns are property names; unmapped ones are skipped, so the header list can
            // be shorter than targetColumns.
            foreach (var ColumnName in targetColumns)
                if (PropToNameMapping.Values.Contains(ColumnName))
                {
                    var kvp = PropToNameMapping.Where(p => p.Value == ColumnName).FirstOrDefault();
                    if (kvp.Value == ColumnName)
                        retStr.Add(kvp.Key);
                    else
                        retStr.Add("");
                }
            return retStr;
        }

        /// <summary>
        /// Builds one table row with a cell per mapped, existing property. Enums show their display
        /// name and null or empty values show "-", e.g. columns Title and Score with Score null
        /// give a Title cell and a "-" cell.
        /// </summary>
        public virtual String GetHtmlForDisplay(List<String> targetColumns)
        {
            var retStr = "<tr>\n";
            foreach (var ColumnName in targetColumns)
                if (PropToNameMapping.Values.Contains(ColumnName))
                {
                    var prop = GetType().GetProperty(ColumnName);

                    if (prop == null)
                        continue;

                    var propValue = prop?.GetValue(this);
                    if (propValue?.GetType().IsEnum == true)
                        propValue = AppEnums.GetDisplayNameFromEnumValue(prop?.GetValue(this));

                    var display = String.IsNullOrEmpty(propValue?.ToString()) ? "-" : GetPropertyStringValue(propValue, prop.Name);
                    retStr += "\t<td>" + display + "</td>\n";
                }
            retStr += "</tr>";
            return retStr;
        }

        /// <summary>
        /// Keeps ColumnNames free of duplicates on add; removing an absent name does nothing.
        /// </summary>
        public virtual void AddRemoveColumnNames(String ColumnName, bool add = true)
        {
            if (add)
            {
                if (!ColumnNames.Contains(ColumnName))
                    ColumnNames.Add(ColumnName);
            }
            else
                ColumnNames.Remove(ColumnName);
        }

        /// <summary>
        /// Takes a display name. An unknown name gives -10.0 and a mapped but missing property
        /// gives null. A numeric string converts to double using the current culture, e.g. "12.5"
        /// gives 12.5, and any other string is returned as is. Any other failure gives int 0, so
        /// callers compare mixed object types.
        /// </summary>
        public Object GetObjectForSorting(String ColumnName)
        {
            try
            {
                if (!PropToNameMapping.ContainsKey(ColumnName))
                    return -10.0;

                var selectedProperty = GetType().GetProperty(PropToNameMapping[ColumnName]);
                if (selectedProperty == null)
                    return null;
                var val = selectedProperty?.GetValue(this);
                if (val?.GetType() == typeof(String))
                    try
                    {
                        return Convert.ToDouble(val);
                    }
                    catch (Exception)
                    {
                        return val;
                    }
                else
                    return val;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Renames the display key of an already-mapped property. The first key pointing to it is
        /// removed, and ColumnName is then set, overwriting whatever property ColumnName mapped to
        /// before.
        /// </summary>
        public void ReplaceColumnName(String ColumnName, string PropertyName)
        {
            if (!PropToNameMapping.Values.Any(v => v == PropertyName))
                return;
            var keyPair = PropToNameMapping.Where(v => v.Value == PropertyName).FirstOrDefault();
            PropToNameMapping.Remove(keyPair.Key);
            if (PropToNameMapping.ContainsKey(ColumnName))
            {
                PropToNameMapping[ColumnName] = PropertyName;
            }
            else
                PropToNameMapping.Add(ColumnName, PropertyName);
        }
    }
}
