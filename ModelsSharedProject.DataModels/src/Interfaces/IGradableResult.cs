/*
 * Result contract: a read-only nullable percentage plus settable grade and marks strings.
 */
namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface IGradableResult
	{
        double? PercentageAttained { get; }
        string ResultGrade { get; set; }
        string MarksAttained { get; set; }
    }
}
