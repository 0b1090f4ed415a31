/*
 * Seed data for grades, subjects and books, read from and written back to text files in one
 * folder. InitLists reads Subjects, Publishers, Authors, Languages, Books and GradeBooks, creating
 * any that are missing as empty files, and loads GradeBooks as JSON into SeedingGrade.Grades.
 * FinalizeLists writes the lookup lists as numbered lines, writes the static Books list in two
 * formats, and writes Grades back as compact JSON. All of this state lives in static fields shared
 * by the whole process. A book's subject, publisher, author and language ids are 1-based positions
 * in the matching lookup list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using Newtonsoft.Json;

namespace ModelsSharedProject.DataModels.Custom.Helpers
{
    public class SeedingGrade
    {
        /// <summary>
        /// Process-wide list of all grades, replaced by InitLists and written out by FinalizeLists.
        /// </summary>
        public static List<SeedingGrade> Grades { get; set; }
        public int BranchID {  get; set; }
        public string Name {  get; set; }
        public List<SeedingSubject> Subjects {  get; set; }

        /// <summary>
        /// Writes Name, then each subject's text. Each subject's text already ends in a newline, so
        /// the extra newline leaves a blank line between subjects. Subjects must not be null, or
        /// the foreach throws.
        /// </summary>
        public override string ToString()
        {
            var outString = this.Name+"\n";
            foreach (var subject in Subjects) {
                outString+= subject.ToString()+"\n";
            }
            return outString;
        }
    }

    public class SeedingSubject
    {
        public string Name {  get; set; }
        public List<SeedingBook> Books {  get; set; }
        public override string ToString()
        {
            var outString = this.Name + "\n";
            foreach (var book in Books)
            {
                outString += book.ToString() + "\n";
            }
            return outString;
        }
    }
    public class SeedingBook
    {
        /// <summary>
        /// Lookup names whose 1-based position is the id stored on a book; FinalizeList writes them
        /// back with that numbering.
        /// </summary>
        public static List<string> Publishers = new List<string>();
        public static List<string> Authors = new List<string>();
        public static List<string> Languages = new List<string>();
        public static List<string> Subjects = new List<string>();
        public static List<string> ExistingBooks = new List<string>();

        public static Dictionary<string, List<SeedingBook>> GradeBooksDictionary = new Dictionary<string, List<SeedingBook>>();
        public static Dictionary<string, List<SeedingBook>> SubjectBooksDictionary = new Dictionary<string, List<SeedingBook>>();
        public static Dictionary<string, List<SeedingBook>> PublisherBooksDictionary = new Dictionary<string, List<SeedingBook>>();
        public static Dictionary<string, List<SeedingBook>> AuthorBooksDictionary = new Dictionary<string, List<SeedingBook>>();
        public static Dictionary<string, List<SeedingBook>> LanguageBooksDictionary = new Dictionary<string, List<SeedingBook>>();


        public static List<SeedingBook> Books = new List<SeedingBook>();
        public int Id {  get; set; }
        public string Name { get; set; }

        public int SubjectId { get; set; }
        public int PublisherId {  get; set; }
        public int AuthorId {  get; set; }
        public int LanguageId {  get; set; }

        /// <summary>
        /// Takes the second tab-separated column of every line after the first, so '3\tEnglish'
        /// gives 'English'. Each of those lines needs at least two non-empty columns. Files with
        /// fewer than two lines are not read.
        /// </summary>
        static void CheckandInitList(string[] allLines, List<string> publishers)
        {
            if(allLines.Length >= 2)
            {
                publishers = allLines.Skip(1).Select(x => x.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries)[1]).ToList();
            }
        }

        /// <summary>
        /// Overwrites the file with one 'n&lt;TAB&gt;item' line per entry, numbered from 1 in list
        /// order. removeColon strips every ':' from each item first.
        /// </summary>
        static void FinalizeList(string path, List<string> list, bool removeColon = false)
        {
            var startIndex = 1;
            var output = "";
            foreach(var item in list)
            {
                output += $"{startIndex}"+"\t"+(removeColon? item.Replace(":",""):item)+"\n";
                startIndex++;
            }
            System.IO.File.WriteAllText(path, output);
        }

        static string[] InitReadFile(string path)
        {
            // Creating a missing file as empty means the caller always gets an array, which is
            // empty for a new file.
            if (!File.Exists(path)) { File.WriteAllText(path, ""); }
            var lines = File.ReadAllLines(path);
            return lines;
        }

        /// <summary>
        /// The folder path is joined with backslash separators.
        /// </summary>
        public static void InitLists(string bookInfoPath) {

            var subjectLines = InitReadFile(bookInfoPath+"\\Subjects.txt");
            var publisherLines = InitReadFile(bookInfoPath+"\\Publishers.txt");
            var authorLines = InitReadFile(bookInfoPath+"\\Authors.txt");
            var languageLines = InitReadFile(bookInfoPath+"\\Languages.txt");
            var bookLines = InitReadFile(bookInfoPath + "\\Books.txt");
            var gradeLines = InitReadFile(bookInfoPath + "\\GradeBooks.txt");

            CheckandInitList(subjectLines, Subjects);
            CheckandInitList(publisherLines, Publishers);
            CheckandInitList(authorLines, Authors);
            CheckandInitList(languageLines, Languages);



            // Each line of Books.txt is read as id, name, author, publisher, subject and language,
            // split on tabs. A line with fewer than six columns throws on the index, and a
            // non-numeric id throws FormatException.
            foreach(var bookLine in bookLines) {
                var splittedEntries = bookLine.Split(new string[] { "\t"}, StringSplitOptions.RemoveEmptyEntries);
                var book = new SeedingBook();
                book.Id = Convert.ToInt32(splittedEntries[0]);
                book.Name = splittedEntries[1];
                book.AuthorId = Convert.ToInt32(splittedEntries[2]);
                book.PublisherId = Convert.ToInt32(splittedEntries[3]);
                book.SubjectId = Convert.ToInt32(splittedEntries[4]);
                book.LanguageId = Convert.ToInt32(splittedEntries[5]);
            }

            // A non-empty GradeBooks.txt is parsed as one JSON array, so its whole text is read
            // again instead of line by line.
            if (gradeLines.Length != 0)
            {
                SeedingGrade.Grades = JsonConvert.DeserializeObject<List<SeedingGrade>>(File.ReadAllText(bookInfoPath + "\\GradeBooks.txt"));
            } else
            {
                SeedingGrade.Grades = new List<SeedingGrade>();
            }
        }

        /// <summary>
        /// Overwrites every file. BooksVerbose.txt replaces ids with names, so each book's ids must
        /// fall within the lookup lists, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static void FinalizeLists(string bookInfoPath)
        {
            var subjectFile = bookInfoPath+"\\Subjects.txt";
            var publisherFile = bookInfoPath + "\\Publishers.txt";
            var authorFile = bookInfoPath + "\\Authors.txt";
            var languageFile = bookInfoPath + "\\Languages.txt";
            var bookFile = bookInfoPath + "\\Books.txt";
            var bookFileVerbose = bookInfoPath + "\\BooksVerbose.txt";

            FinalizeList(subjectFile, Subjects, removeColon:true);
            FinalizeList(publisherFile, Publishers);
            FinalizeList(authorFile, Authors);
            FinalizeList(languageFile, Languages);

            var output = "";
            var outputVerbose = "";
            foreach(var book in Books)
            {
                output += book.ToPrint() + "\n";
                outputVerbose += book.ToStringVerbose() + "\n";
            }
            System.IO.File.WriteAllText(bookFile, output);
            System.IO.File.WriteAllText(bookFileVerbose, outputVerbose);
            System.IO.File.WriteAllText(bookInfoPath + "\\GradeBooks.txt", JsonConvert.SerializeObject(SeedingGrade.Grades, new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None
            }));
        }

        public string ToPrint()
        {
            // Writes id, name, subject, publisher, author and language ids, tab-separated, with no
            // trailing tab.
            return $"{Id}" + "\t" + Name + "\t" + SubjectId + "\t" + PublisherId + "\t" + AuthorId + "\t" + LanguageId;
        }

        public override string ToString()
        {
            // Writes the id with ')' and the name, then the publisher in parentheses, the author
            // in angle brackets and the language in braces. Each name is looked up at id minus
            // one, so PublisherId 1 reads Publishers[0].
            return $"{Id}" + ")\t" + Name + "\t(" + Publishers[PublisherId - 1] + ")\t<" + Authors[AuthorId - 1] + ">\t{" + Languages[LanguageId - 1] + "}\t";
        }


        public string ToStringVerbose()
        {
            // Uses the same id-minus-one lookups, adds the subject name, and ends with a trailing
            // tab.
            return $"{Id}" + "\t" + Name +  "\t" + Subjects[SubjectId - 1] + "\t" + Publishers[PublisherId -1] + "\t" + Authors[AuthorId - 1] + "\t" + Languages[LanguageId - 1] + "\t";
        }
    }
}
