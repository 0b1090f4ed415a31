/*
 * Sorting contract: a property-to-name map, a sort value per column, and methods to list, add,
 * remove or rename sort columns.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Interfaces
{
	public interface ISortableViewModel
	{
		Dictionary<string, string> PropToNameMapping { get; set; }
		object GetObjectForSorting(string ColumnName);

		List<string> GetSortColumnNames();
		void AddRemoveColumnNames(string ColumnName, bool add = true);
		void ReplaceColumnName(string ColumnName, string PropertyName);
	}
}
