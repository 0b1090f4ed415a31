/*
 * Teacher variant of StaffMemberViewModel that inherits all its behaviour and only points deletion
 * at the Teachers/DeleteTeacher/ endpoint.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;


using ModelsSharedProject.DataModels.ViewModels;
using System.Net.Http;


namespace TalvoTec.Custom.ViewModels.StaffViewModels;

public class StaffTeacherViewModel : StaffMemberViewModel
{
    public override string EndPointDelete { get; set; } = "Teachers/DeleteTeacher/";
}
