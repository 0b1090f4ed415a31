/*
 * Binds a teacher record to an editable view and a read-only view, and syncs it with the server
 * through the Teachers endpoints. When the parent branch changes, UpdateLocalModel refills both
 * views' grade lists from NewBranch. On save, UpdateRemoteModel sets the key and token, merges the
 * selected grades into the teacher's grade links, assigns the logged-in user if no one is
 * responsible, and then sends the model.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using System.Linq;

namespace TalvoTec.Custom.ViewModels
{
  public class TeacherViewModel : ModelViewViewModel
  {
    #region Overridden Fields

    public override View RootView { get; set; }

    public override View RootViewReadOnly { get; set; }

    public override object Model { get; set; }

    public override string ModelPK { get; set; }

    public override string JWT { get; set; }

    #endregion

    #region Additional Fields

    /// <summary>
    /// Branch whose grades the views show; once links exist, the merge only touches links whose
    /// grade belongs to this branch.
    /// </summary>
    public Branch NewBranch { get; set; }

    #endregion

    #region Additional Properties

    /// <summary>
    /// Cast with as, so this is null when Model is not a Teacher, and every member below that
    /// dereferences it would throw.
    /// </summary>
    public Teacher TeacherModel
    {
      get
      {
        return Model as Teacher;
      }
    }

    public TeacherView MainTeacherView
    {
      get
      {
        return RootView as TeacherView;
      }
    }
    
    public TeacherViewReadOnly MainTeacherViewReadOnly
    {
      get
      {
        return RootViewReadOnly as TeacherViewReadOnly;
      }
    }

    #endregion

    #region Overridden Methods


    public override async Task<object> UpdateLocalModel()
    {
      // Just update the view as reponse to a parent model being
      // updated. 
      MainTeacherView.PopulateGrades(NewBranch);

      // A teacher whose Id is 0 skips the read-only refresh.
      if(TeacherModel.Id != 0)
        MainTeacherViewReadOnly.PopulateGrades(NewBranch);

      return Model;
    }

    /// <summary>
    /// Makes TeacherGradeInfos match the grades selected in the editable view. With no existing
    /// links, the list is replaced by one new link per selected grade. Otherwise it diffs within
    /// NewBranch: for existing links {1,2} and a selection {2,3}, link 1 is removed, link 3 is
    /// added and link 2 is kept. Links for other branches stay.
    /// </summary>
    void UpdateNetGradeListForTeacher()
    {
      // Update the teacher grade list
      var netGradeSelectionList = MainTeacherView.SelectedGrades;    // New Grades

      if (TeacherModel.TeacherGradeInfos == null || !TeacherModel.TeacherGradeInfos.Any())
      {
        TeacherModel.TeacherGradeInfos = netGradeSelectionList.Select(
          g => new TeacherGradeInfo()
          {
            GradeId = g.Id,
            TeacherId = TeacherModel.Id
          }).ToList();
      }
      else     // Edit Grades 
      {
        // ToList takes a snapshot, because the loop below removes from TeacherGradeInfos and
        // cannot iterate a live query over it. Each existing link needs Grade set, or reading
        // BranchId throws.
        var oldGradeSelectionList = TeacherModel.TeacherGradeInfos.Where(        // Existing Grades
            x => x.Grade.BranchId == NewBranch.Id).ToList();

        foreach (var gradeInfo in oldGradeSelectionList)
          if (!netGradeSelectionList.Select(g => g.Id).Contains(gradeInfo.GradeId.Value))
            TeacherModel.TeacherGradeInfos.Remove(gradeInfo);

        // New grades are checked against the snapshot taken before removals, so only grades that
        // had no link in this branch are added.
        foreach (var newGrade in netGradeSelectionList)
          if (!oldGradeSelectionList.Select(g => g.GradeId)
                                    .Contains(newGrade.Id))
            TeacherModel.TeacherGradeInfos.Add(new TeacherGradeInfo()
            {
              TeacherId = TeacherModel.Id,
              GradeId = newGrade.Id
            });
      }
    }

    public override async Task<bool> UpdateRemoteModel()
    {
      ModelPK = TeacherModel.Id.ToString();
      JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

      // Update the teacher grade list
      UpdateNetGradeListForTeacher();

      // if no user is responsible yet, set this user as the responsible user
      if (!TeacherModel.UserId.HasValue && TeacherModel.TempUserId == null)
      {
        // Runs only when neither UserId nor TempUserId is set. Convert.ToInt32 gives 0 for a null
        // UserTablePK and throws on non-numeric text.
        var loggedInId = Convert.ToInt32(StaticReferences.DataBase.MainUserInfoAccount.UserTablePK);
        TeacherModel.UserId = loggedInId;
      }

      return await this.UpdateServerWithModelInfo(TeacherModel);
    }

    public override async Task<bool> DeleteRemoteModel()
    {
      ModelPK = TeacherModel.Id.ToString();
      JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

      await DeleteModelFromServer(DisplayHelper);

      // True is always returned whatever the delete's outcome; the page pops itself afterwards.
      return true;
    }

    public override string EndPointGet { get; set; } = "Teachers/GetTeacher/";

    public override string EndPointPost { get; set; } = "Teachers/AddTeacher/";

    public override string EndPointDelete { get; set; } = "Teachers/DeleteTeacher/";

    public override string EndPointPut { get; set; } = "Teachers/UpdateTeacher/";

    #endregion
  }
}
