/*
 * Models one grade threshold: a grade label and the minimum percentage that earns it, plus static
 * helpers for a whole set. A set is stored as one string such as "A_90#B_75#C_60". GetGradeMaps
 * parses that string, SetGradeMapping writes it, and GetOrderedGradeMaps parses it and sorts it
 * from highest grade down by OrderScore. The Check methods validate a set being edited, and
 * SetResultGrade places a mark within the ordered set.
 */
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class GradeMap : BaseInfoViewModel
    {
        /// <summary>
        /// Marker lists run from strongest to weakest with the longer form first, because
        /// ComputeScore takes the first marker the grade contains and scores earlier entries
        /// higher.
        /// </summary>
        static List<String> plusSpecials = new List<string>() { "**", "*", "++", "+" };
        static List<String> minusSpecials = new List<String>() { "--", "-" };
        static List<String> grades = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

        private String _Grade;
        public String Grade
        {
            get
            {
                return _Grade;
            }
            set
            {
                // PropertyUpdated fires with null sender and args before the new value is stored,
                // and only when the value differs.
                if(value != Grade && PropertyUpdated != null)
                    PropertyUpdated(null, null);
                _Grade = value;
                OnPropertyChanged("Grade");
            }
        }

        private double? _Percentage;
        public double? Percentage
        {
            get
            {
                return _Percentage;
            }
            set
            {
                if (value != Percentage && PropertyUpdated != null)
                    PropertyUpdated(null, null);
                _Percentage = value;
                OnPropertyChanged("Percentage");
            }
        }

        public event EventHandler PropertyUpdated;

        public String GetMap()
        {
            // A null Percentage gives "A_", which GetGradeMaps parses back to a null Percentage.
            return Grade + "_" + Percentage.ToString();
        }

        /// <summary>
        /// Accepts one capital letter A–Z, either alone or followed by exactly one of *, +, -, **,
        /// ++ or --. For example "B+" and "C--" pass, while "b", "B+-" and "AB" fail. The grade
        /// must be non-null, because its Length is read first.
        /// </summary>
        public static bool IsValidGrade(String grade)
        {
            if(grade.Length == 1)
            {
                return grades.Contains(grade);
            }
            if (grade.Length == 2)
            {
                String modGrade = grade[0] + "";
                String modTerm = grade[1] + "";

                return grades.Contains(modGrade) && (plusSpecials[1] == modTerm || plusSpecials[3] == modTerm || minusSpecials[1] == modTerm);
            }
            if (grade.Length == 3)
            {
                String modGrade = grade[0] + "";
                String modTerm = grade[1] + "" + grade[2];

                return grades.Contains(modGrade) && (plusSpecials[0] == modTerm || plusSpecials[2] == modTerm || minusSpecials[0] == modTerm);
            }
            return false;
        }

        /// <summary>
        /// Scores a grade by the first reference entry it contains, counting down from the list
        /// length. In the letter list, A gives 26 and Z gives 1; with the plus markers, "A**" gives
        /// 4 and "A+" gives 1. No match gives 0.
        /// </summary>
        public static double ComputeScore(List<String> _referenceGrades, String grade)
        {
            var checkGrade = _referenceGrades.Where(g => grade.Contains(g)).FirstOrDefault();
            if(checkGrade != null)
            {
                return _referenceGrades.Count - _referenceGrades.IndexOf(checkGrade);
            }
            return 0;
        }

        public static double OrderScore(String grade)
        {
            // The letter is weighted by 7, one more than the four plus and two minus markers, so
            // letter bands never overlap: A scores 182, A** 186, A-- 180 and B** only 179.
            return (0 + (ComputeScore(grades, grade) * (plusSpecials.Count + minusSpecials.Count + 1))) + ComputeScore(plusSpecials, grade) - ComputeScore(minusSpecials, grade);
        }

        /// <summary>
        /// Only counts: returns false when two or more entries already carry targetGrade, and true
        /// for a null targetGrade. The collection is not changed.
        /// </summary>
        public static bool CheckAndConsolidateGradeRepetition(System.Collections.ObjectModel.ObservableCollection<GradeMap> gradeMaps, String targetGrade)
        {
            if(gradeMaps.Where(g => g.Grade != null && g.Grade == targetGrade).Count() > 1)
            {
                return false;
            }
            return true;
        }

        public static bool CheckGradeUniqueness(System.Collections.ObjectModel.ObservableCollection<GradeMap> gradeMaps)
        {
            // Null grades take part in Distinct, so two blank entries also count as a repetition;
            // an empty collection passes.
            var groups = gradeMaps.Select(g => g.Grade).Distinct();
            if (groups.Count() != gradeMaps.Count)
            {
                // There is some repetition in grades
                return false;
            }
            return true;
        }

        public static bool CheckPercentageLevel(System.Collections.ObjectModel.ObservableCollection<GradeMap> gradeMaps)
        {
            // Skips entries missing a grade or percentage. The rest, taken from highest grade
            // down, need strictly falling percentages, so A 90 then B 80 passes but two equal
            // values fail.
            var gradeMapList = gradeMaps.Where(g => g.Grade != null && g.Percentage != null).OrderByDescending(g => OrderScore(g.Grade)).ToList();
            for(var i = 0; i < gradeMapList.Count - 1; i++)
            {
                if(gradeMapList[i+1].Percentage >= gradeMapList[i].Percentage)
                {
                    return false;
                }
            }
            return true;
        }

        public static List<GradeMap> GetOrderedGradeMaps(String GradeMapping)
        {
            if(String.IsNullOrEmpty(GradeMapping))
            {
                return null;
            }
            List<GradeMap> gradeMaps = GetGradeMaps(GradeMapping);
            if(gradeMaps == null)
            {
                return null;
            }
            IEnumerable<GradeMap> gradesOrderedEnum = gradeMaps.Where(g => g.Grade != null && g.Percentage != null).OrderByDescending(g => OrderScore(g.Grade));
            return gradesOrderedEnum.ToList();
        }

        public static List<GradeMap> GetGradeMaps(String GradeMapping)
        {
            if (String.IsNullOrEmpty(GradeMapping))
            {
                return null;
            }
            List<String> gradeMapStrings = GradeMapping.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            return new List<GradeMap>(gradeMapStrings.Select(m =>
            {
                String[] gp = m.Split(new string[] { "_" }, StringSplitOptions.None);
                return new GradeMap()
                {
                    Grade = gp[0] == "" ? null : gp[0],
                    Percentage = gp.Length < 2 || gp[1] == "" ? (double?)null : Convert.ToDouble(gp[1])
                };
            }));
        }

        public static string SetGradeMapping(List<GradeMap> gradeMaps)
        {
            if (gradeMaps == null || gradeMaps.Count == 0)
            {
                return null;
            }
            // [A 90, B 75] becomes "A_90#B_75", the format GetGradeMaps reads.
            return String.Join("#", gradeMaps?.Select(m => m.GetMap()));
        }

        /// <summary>
        /// Expects maps from GetOrderedGradeMaps. With thresholds A 90, B 75 and C 60, a mark of 95
        /// gives "( A )", 80 lies between 75 and 90 and gives "( B )", and 65 gives "( C )". A mark
        /// of 50 is below every threshold and gives "( F )" whatever letters the set uses. No maps
        /// or no mark clears ResultGrade.
        /// </summary>
        public static void SetResultGrade(IGradableResult item, List<GradeMap> orderedGradeMaps)
        {
            if(orderedGradeMaps == null || orderedGradeMaps.Count == 0)
            {
                item.ResultGrade = null;
                return;
            }

            double? marks = item.PercentageAttained;
            if (marks == null)
            {
                item.ResultGrade = null;
                return;
            }

            if (marks >= orderedGradeMaps[0].Percentage)
            {
                item.ResultGrade = "( " + orderedGradeMaps[0].Grade + " )";
                return;
            }

            if (marks < orderedGradeMaps[orderedGradeMaps.Count - 1].Percentage)
            {
                item.ResultGrade = "( F )";
                return;
            }
            for (int i = 0; i < orderedGradeMaps.Count - 1; i++)
            {
                if (marks >= orderedGradeMaps[i + 1].Percentage && marks < orderedGradeMaps[i].Percentage)
                {
                    item.ResultGrade = "( " + orderedGradeMaps[i + 1].Grade + " )";
                    return;
                }
            }
            item.ResultGrade = null;
        }
    }
}
