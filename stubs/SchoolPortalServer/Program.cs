// Stand-in for the school portal web API and its SignalR hub (not the real server).
// It keeps what the app sends in memory and answers from it; it starts empty (no canned data)
// and applies no business rules beyond storage. It is no AI: the AI routes are answered plainly
// from the request received (see "AI" below). It listens on the loopback address only.
//
// Start:  dotnet run --project stubs/SchoolPortalServer -- --urls http://127.0.0.1:5080
// In-process (tests):  var (app, address) = await SchoolPortalServer.Program.StartAsync("http://127.0.0.1:0");
//                      ... await app.StopAsync();   (or Program.Build(url) and start it yourself)
// The app's addresses: web API = <base>api/, web = <base> (stored files below it), hub = <base>GeneralHub.
//
// CREDENTIALS (checked on every /api request, from what the request carries):
//   Authorization: Bearer <token>  -> must be a token this server issued and not expired, else 401.
//   header "AppKey" (AppConfig.AppKey) -> its value must not be empty, else 401.
//   consumer_key / consumer_secret query (Basic mode) -> both must be non-empty, else 401.
//   None of these -> accepted: the app's other modes (VirtualUserRegistrationCode, Client, ...) send
//   nothing, and RestService never sends a JWT-mode request without a token.
//
// ROUTES (path after api/ split on '/', empty segments dropped; segment 1 = collection, segment 2
// = action unless it is an integer; "ids" = the integer segments after the collection):
//   Account and token routes (special):
//     GET  Authorize/CheckIfUsernameExists/{name}  200 when the name is FREE, 409 when registered
//          (every caller in 002 treats true/200 as "username available").
//     POST Account/Register (RegisterBindingModel) -> RegistrationDto {ApplicationUserId};
//          a taken name answers 200 with ApplicationUserId null (what the callers check for).
//     POST Authorize/ValidateUser, Authorize/ValidateVirtualUser (AuthorizeRequestDto)
//          -> UserValidationDto, AccountValidationCode "Success" | "UserNameFailure" | "PasswordFailure";
//          UserId = id of the "Users" record with that ApplicationUserId, or -1 when there is none.
//     POST Authorize/RequestJWT {AppToken=username, AppSecret=password} -> TokenDto; 401 when the
//          pair is not a registered account.
//     GET  Authorize/ValidateToken  200 when the bearer token is one this server issued, else 401.
//     POST Account/ResetPassword {Username, NewPassword}  sets the password; 404 for an unknown name.
//     DELETE Users/DeleteAccount  removes the caller's (bearer) account and its tokens.
//     GET  Authorize/GenerateAndSendOtpToDestination/{dest} (also ...ToRegisteredUser/{user}/{mode},
//          RecoverUsernameViaEmail/{email}) -> a 6-digit PIN kept under a new auth guid (the answer);
//     POST Authorize/ValidateOTP (TwoFADto {AuthGuid, OTP}) -> 200 for the right PIN, else 400.
//     GET  Authorize/SendSmsOrEmail/{dest}/{message}, SendSmsOrEmailToDestination/{message}/{dest} (each
//          escaped; a "/" comes as %2F).
//          There is no SMS or e-mail gateway: each message goes to the outbox, written to the
//          console ("[outbox] to ...") and listed at GET /test/outbox (tests only).
//     Any other Authorize/... or Account/... route -> 404 (no meeting service).
//   Sign-in with Google, Microsoft, ... (a plain stand-in of the providers' sign-in service, no provider):
//     GET  mobileauth/{app}/manual/start/{scheme}/{sessionId}?email=E (what the browser visits, signed in
//          with the provider as E) -> the session is signed in as E, with E's password: a random one made
//          at E's first sign-in and kept; a short plain text page. 400 without an e-mail.
//     GET  mobileauth/{app}/RetrieveWindowsAuthResult/{sessionId} -> {"Item1": E, "Item2": password} once
//          the session is signed in; 404 before that (the app keeps polling).
//   Family link (a parent's family ID: the Family.FamilyGuid of the Users record the app posted):
//     GET  Students/ShareFamilyLink/{contact} -> the caller's family ID goes to the outbox for the
//          contact; 404 when the caller has no Users record with a family.
//   Generic records (everything else):
//     POST collection[/Post*|/Add*][/...] with a JSON object -> stored in the collection; the answer
//          is the record's id as plain text (the app reads e.g. Users/AddUser's body as the new PK).
//          Id / ModelId: a non-zero one the collection does not hold yet is kept; zero/missing, or
//          one it already holds, gets a fresh id (one counter for all): a POST never replaces a record.
//     POST collection/<other action> with a JSON object -> stored the same way, but in the side
//          collection "collection/action", so e.g. FeeVouchers/CollectPayment is kept without
//          showing up in the FeeVouchers lists.
//     POST collection/Get*... -> a query, nothing stored: the collection's records whose id is in
//          the posted integer array, otherwise [].
//     POST or PUT with a body that is not a JSON object (a number, string, array) -> nothing to
//          store; 200 with the body echoed.
//     GET  collection/{id}, or an action that contains "Detail", ends in "Dto", or is "Get" + the
//          collection name without its "s" (Users/GetUser/{id}) -> the ONE record whose id is the
//          first id in the route; 404 when there is none. With no id in the route (the caller's own
//          details, e.g. Users/GetUserPersonalDetails) -> {}: a blank form, nothing stored fills it.
//     GET  collection/Validate*, collection/Verify* (yes/no checks the real server works out) -> 404:
//          nothing stored says yes; 200 when a record POSTed to that same route (its side collection,
//          e.g. a school posts {"Username": "mgr@example.com"} to Users/ValidateStoreAdmin) has the
//          caller's Username: what was posted says yes for that user.
//     GET  collection, collection/GetExisting*..., collection/GetAll<collection>*... -> ARRAY of all records of
//          the collection (the route's other segments are filters of the real server; not applied).
//     GET  collection/GetNew*... -> {} (a blank form: the stand-in has nothing to fill it with).
//     GET  any other action -> the records POSTed to its side collection "collection/action" (e.g. a
//          publisher posts its books to Products/Books), else [] (a computed view of the real server).
//     PUT  collection/{id} or collection/Update*/.../{id} -> replaces the record whose id is the
//          LAST id in the route (404 when there is none); other actions upsert into their side
//          collection "collection/action".  Answers the stored record.
//          An edit names only the attachments it changed: when the PUT's body has "UploadIds" or
//          "RemovedUploadURLs", the new record's UploadIds are the replaced record's UploadIds whose
//          upload's Url does not end an address in RemovedUploadURLs, then the PUT's own UploadIds
//          (each id once).
//     DELETE collection/.../{id} -> removes the record whose id is the LAST id in the route; 404
//          when there is none.
//     A record with "UploadIds" is answered with "Uploads": [{ModelId, Url}] for the uploads it names.
//     A record with an "Id" and no "ModelId" is answered with "ModelId" = its Id as well (the app's
//          list DTOs, e.g. OrderItemDTO, name the record's id ModelId; its models name it Id).
//     A record answered singly (GET collection/{id}, ...Detail...) carries what it refers to, as the
//          real server's includes do: for each "<Name>Id" field whose collection "<Name>s" (or "<Name>es") holds that
//          id, "<Name>" (when missing or null) = that record, and so on three levels down
//          (a Student's Grade, the Grade's Branch, the Branch's School).
//   Roles and branches (what the real server keeps as school master data comes from the tester,
//   posted like any record, e.g. to Schools, Branches, Grades, Subjects, AppPolicies, Teachers):
//     A ROLE RECORD is a stored record (of a collection without "/") with a non-empty "AuthCode".
//          Its role name is its "Role" field when it has one, else its collection's name without
//          the final "s" (Teachers -> Teacher, SchoolAdmins -> SchoolAdmin, Parents -> Parent).
//          Its branches: its "BranchId" and the Id / ModelId of each item of its "Branches".
//     POST Users/UpdateSingleUserRoleViaCode/Add {Code} links the role records whose AuthCode is
//          Code to the caller: answers 1 (linked), 2 (already the caller's), 404 (no such code),
//          409 (linked to another account). .../Remove {Code} unlinks them from the caller: 0, or
//          404 when the caller has none with that code.
//     POST Users/UpdateMultipleUserRolesViaCodeAndNumber/{number} {Code} links the role records
//          whose AuthCode is Code and whose ContactNumber (spaces dropped) is number, and not
//          linked to another account; answers how many it linked.
//     GET  Users/GetUserRoles -> [UserRoleInfo {RoleId = record id, RoleName}] of the caller's
//          linked role records, one per role name (the first linked: the app keys them by name);
//          Authorize/ValidateUser's UserRoles is the same list.
//     GET  Users/GetUserRoleCodes -> [UserRoleCode {Code = AuthCode, Details = role name}] of the
//          caller's linked role records.
//     GET  Users/GetAppPoliciesForAllUserBranches -> the stored AppPolicies records whose BranchId
//          is a branch of the caller's role records, each with "Branch" = the stored Branches
//          record of that id (when there is one) and "UserRoles" = the role names of the caller's
//          role records in that branch.
//     GET  StaffMembers/GetBranchesForStaffMember/{role} -> [{Item1 = branch id, Item2 = the branch's
//          AppPolicies BranchFullName ("School - Branch"), else its Branches Name}] of the branches of
//          the caller's role records of that role.
//     Views of what was posted (each record answered with ModelId = its id):
//     GET  Analytics/GetStudentsForGrade/{gradeId} -> the Students whose GradeId is gradeId, with the grade's
//          GradeName, SectionName, GradeInitials and MonthlyFee (FeeViews.cs's WithGrades).
//     GET  Teachers/GetGradesForTeacher -> the Grades of the branches of the caller's Teacher role
//          records, each with "Branch" = the stored Branches record (with "School" = its Schools record).
//     GET  Users/GetAllowedModulesForNonBranchUsers -> the LogicalIds of the stored records of
//          the collection AllowedModulesForNonBranchUsers (a school posts {"LogicalId": 19} there).
//   Grade fees (the fields of a stored Grades record that the fee routes read and write):
//     GET  Grades/GetGradesForFeeSetting/{branchId}, TimeTables/GetGradesForTimeTableAutomation/{branchId},
//          and StaffMembers/GetGradesForStaffMember/{staffId}/{branchId}/{role} -> the Grades records of that
//          BranchId, each with ModelId = its id and GradeLevel = its Level (StaffGradeDTO's names); the staff
//          member's own grades are not told apart (the stand-in keeps no teacher-grade links).
//     POST Grades/SetGradeFees (FeeSetterDto {BranchId, GradeFeeList [{Item1 = level, Item2 = fee}]})
//          -> sets MonthlyFee of the branch's Grades records of each level; also kept in the side
//          collection Grades/SetGradeFees.
//     GET  FeeVouchers/CheckGradeMonthlyFeeStatus/{branchId} -> 200 when every Grades record of the
//          branch has a MonthlyFee, else 409.
//     GET  FeeVouchers/CheckPendingGenerationRequestStatus/{branchId} -> {Item1 = false, 0, 0, 0}:
//          the stand-in keeps no request running in the background.
//   Staff records and staff grades (StaffViews.cs): StaffMembers/UpdateStaffMember, GetGradesForStaffMember,
//     UpdateGradesForStaffMember, Grades/GetGradeInfo, Teachers/UpdateTeacherGradeInfo, Grades/GetGradeMapping, SetGradeMapping,
//     and the data sanity checks' listings Users/GetStaffInfo/{key}/Teachers/{branchId} and .../Students/{branchId}.
//   School views (SchoolViews.cs; what the real server works out from the school's records):
//     GET  ClassResults/GetGradesAndSubjectOption/{branchId}/... -> {Item1: [SubjectDTO], Item2: [GradeDTO]}:
//          the Grades whose BranchId is branchId (GradeDTO Name = "Name SectionName") and their subjects
//          (a grade's SubjectIds, or all Subjects when it names none).
//     GET  ClassResults/GetSubjectOption/{gradeId}/... -> [SubjectDTO]: the grade's SubjectIds, else all Subjects.
//     GET  Attendances/GetNewAttendanceForm/{gradeId}/... -> AttendanceDetailDTO of the grade: its branch,
//          GradeDTO, DateTime = now and one present row {StudentId, Name, IsOnLeave} per stored Students record
//          with that GradeId (IsOnLeave: a leave application of the student holds today, as below).
//     POST Attendances/GetStudentIdsLeaveStatus/{gradeId} "dd-MM-yyyy hh:mm tt" -> the StudentIds of the
//          stored LeaveApplications of that grade whose LeaveDatesString (dates joined by '#') holds that day.
//     GET  ClassTests/GetNewClassTestForm/{branchId}/{subjectId}/{gradeId}/... -> a new ClassTestDetailDTO of that
//          grade and subject: GradeSelectionDTO, SubjectSelectionDTO (the grade's subjects), the subject's first
//          posted ClassTestCategories entry as its category, SchoolTerms = the SchoolTerm of each of the branch's
//          AppPolicies TermTypeForBranches.
//     GET  ClassTests/GetStudentListForNewClassTest/{gradeId}/... -> [{StudentId, Name}] of the grade's Students.
//     GET  ClassTests/GetExistingClassTests/{branchId}/{gradeId}/{subjectId}/{term}/{role} -> the stored ClassTests of that
//          grade (GradeSelectionDTO.CurrentGradeId), SubjectId and SchoolTerm.
//   Assignment views (AssignmentViews.cs): a new assignment form, a grade's assignments, one assignment.
//   Result and attendance details (ResultViews.cs): a stored class test, attendance or subject result
//     answered by its Detail route says IsNewModel = false.
//   Subject result views (SubjectResultViews.cs): result categories, a new subject result form, a grade's subject results.
//   A parent's children (and a new student's father, whose code links them), lost property and leave applications: see LeaveAndLostPropertyViews.cs.
//   Notifications (views the real server computes from school data):
//     POST Notifications/ScheduleNotification (AppNotificationDTO {Notification, UploadIds}) is
//          stored in the side collection "Notifications/ScheduleNotification", its Notification's
//          DateTime set to the time received (the server schedules it); answers the record's id.
//     GET  Notifications/FetchTargetNotification/{id} -> [{Item1: seen, Item2: AppNotification}] of
//          the scheduled notifications (Id = the stored record's id, newer than {id} when {id} >= 0)
//          that reach the caller: the caller has a role record in the notification's BranchId whose
//          role name is contained in TargetRoles (any role when TargetRoles is empty). Grades are
//          not applied. Seen = the caller marked it through SetSeenStatus.
//     POST Notifications/SetSeenStatus {id} (a number) -> marks it seen for the caller (side
//          collection "Notifications/SetSeenStatus" {NotificationId, UserId}); answers the id.
//   School views (lists the real server works out from its master data; here from what was posted):
//     GET  Students/GetBranchDetail/{branchId}/... -> the Branches record with "Grades" = the Grades
//          records with that BranchId (and its School, as any single record).
//     GET  Students/GetBranchUsingCode/{code} -> the Schools that have a branch whose ParentPinCode is
//          code, each with "Branches" = its branches, each with its "Grades".
//     GET  Students/GetAllStudentsForStaff/{gradeId}/... -> the Students records with that GradeId.
//     GET  StaffMembers/GetStaffDetailsForAdministratorUsingBranchId/{branchId} -> {Branches = [{BranchId,
//          BranchName, SchoolName, StaffList}]}: StaffList = the staff role records (every role but Parent) of
//          that branch as StaffDTO {ModelId = record id, FirstName, LastName, FullName, ContactNumber, Role,
//          AuthCode, TagsList = [], TempUserId, UserId = the Users record of the account that claimed it, or null}.
//     POST StaffMembers/AddStaffMember (StaffItemDetailPostDTO) -> each of its AddedStaffDTOsForThisMember
//          is stored as a role record in "<Role>s" with the DTO's BranchId and its TempUserId; answers the first new id.
//   Files (special):
//     POST Helper/StreamedFileUpload (multipart, one part: name = folder, filename) -> stores the
//          bytes at Uploads/<folder>/<uploadId>/<filename>; answers the upload id as plain text.
//     POST Helper/RegisterUploadWithExistingFile (UploadDTO {Url}) -> a new upload id for a file
//          already stored; 404 when no such file.
//     POST Helper/CreateTempFile (TempLocationDTO {Data, FileExtension}) -> stores Data at
//          Temp/<guid>.<ext>; answers {Data: "Temp/<guid>.<ext>", FileExtension}.
//     GET  collection/GetRemoteDocs*/<a>/<b>... -> Urls (strings) of the uploads whose folder ends
//          with <a>/<b>...
//     GET  <any path of a stored file>, with or without api/ and extra slashes -> the bytes.
//   Payments (the billing provider, AsaanBill, is not rebuilt: every payment is unpaid unless a test
//   marks it paid through the test-only route below):
//     GET  any route with a segment starting "Purchase" (the learning-credit purchase) -> records
//          an unpaid payment for the caller; answers {Item1: paymentId, Item2: ""} (no amount known).
//     GET  Users/GetPaymentsForUser -> the caller's payments as PaymentSummaryDto, Status "Pending"
//          until a test marks one paid, then "Paid".
//     TEST ONLY (no app calls these): GET /test/payments lists all payments;
//          POST /test/payments/{id}/paid marks one paid (404 when unknown).
//   AI (no AI here): any AI/... route is answered from the request itself:
//     .../SpeechToTextRevision/... -> RevisionAnswerCheck {Score 0, no key points} (nothing graded);
//     anything else -> {Text: "<what was received>", one question and its answer (both that
//          text), other lists empty}, which fits SpellCheck, ExamAnalysis (VerbatimTextPoint3 = the
//          same text) and RevisionAssistant.
//   Order detail and bundles (ShoppingViews.cs): Orders/GetOrderDetail/{id} as OrderDetailDTO, a school's
//     grades with subjects and Grades/RetrieveBundle.
//   Fee voucher views (FeeViews.cs): a student's parents, a branch's students, a voucher by its number, edited and deleted vouchers.
//   Attendance lists and monthly views (AttendanceViews.cs): a grade's and a branch's staff attendances, their months.
//   Timetables (TimeTableViews.cs): a grade's or a teacher's posted timetable, a period's teacher options, period updates,
//     the timetable groups the app created (listed, deleted) and the grade requirements of its automation.
//   Learning content (LearningViews.cs): Learning/{apiKey}/... routes, read without the key segment.
//   Module tutorial videos (TutorialViews.cs): Users/GetTutorialsStatus, Users/GetMultipleTutorialLinks/{id}.
//   An assignment's learning slides (AssignmentContentViews.cs): Grades/GetGradeLevelFromId/{id}, Learning/.../GetLearningSlidesByIds.
//   Hub: see GeneralHub.cs.

using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace SchoolPortalServer;

public class Program
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static async Task Main(string[] args)
    {
        string url = DefaultUrl;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--urls" && i + 1 < args.Length) url = args[i + 1];
            else if (args[i].StartsWith("--urls=")) url = args[i].Substring("--urls=".Length);
        }
        await Build(url).RunAsync();
    }

    /// <summary>
    /// Builds a stand-in that will listen on <paramref name="url"/> (loopback only, e.g.
    /// "http://127.0.0.1:0" for a free port). Each call has its own empty memory.
    /// </summary>
    public static WebApplication Build(string url)
    {
        if (!new Uri(url).IsLoopback)
        {
            throw new ArgumentException($"The stand-in listens on the loopback address only, not {url}.");
        }

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = Array.Empty<string>() });
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton<PortalState>();
        builder.Services.AddSignalR();

        var app = builder.Build();
        var state = app.Services.GetRequiredService<PortalState>();
        var api = new PortalApi(state);

        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Path.StartsWithSegments("/GeneralHub", StringComparison.OrdinalIgnoreCase))
            {
                string? token = PortalApi.BearerToken(ctx) ?? ctx.Request.Query["access_token"].FirstOrDefault();
                if (!string.IsNullOrEmpty(token))
                {
                    Account? account;
                    lock (state.Gate) account = state.AccountForToken(token);
                    if (account is null)
                    {
                        ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                    ctx.User = new ClaimsPrincipal(new ClaimsIdentity(new[]
                    {
                        new Claim(ClaimTypes.NameIdentifier, account.ApplicationUserId),
                        new Claim(ClaimTypes.Name, account.Username),
                    }, "StandInToken"));
                }
                await next();
                return;
            }
            await api.Handle(ctx);
        });
        app.MapHub<GeneralHub>("/GeneralHub");
        return app;
    }

    /// <summary>Builds and starts a stand-in; returns it with the address it actually listens on.</summary>
    public static async Task<(WebApplication App, string Address)> StartAsync(string url = "http://127.0.0.1:0")
    {
        var app = Build(url);
        await app.StartAsync();
        return (app, app.Urls.First());
    }
}

/// <summary>The web API and file serving of the stand-in (all of it but the hub).</summary>
public partial class PortalApi
{
    private static readonly JsonDocumentOptions ParseOptions = new() { MaxDepth = 512, AllowTrailingCommas = true };
    private static readonly FileExtensionContentTypeProvider ContentTypes = new();

    private readonly PortalState state;

    public PortalApi(PortalState state)
    {
        this.state = state;
    }

    public static string? BearerToken(HttpContext ctx)
    {
        string header = ctx.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
    }

    public async Task Handle(HttpContext ctx)
    {
        var segments = (ctx.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        string method = ctx.Request.Method.ToUpperInvariant();

        if (segments.Count > 0 && segments[0] == "test")
        {
            await TestRoutes(ctx, method, segments);
            return;
        }

        bool isApi = segments.Count > 0 && segments[0].Equals("api", StringComparison.OrdinalIgnoreCase);
        if (isApi) segments.RemoveAt(0);

        if (method == "GET" && await ServeFile(ctx, string.Join('/', segments))) return;
        if (!isApi || segments.Count == 0)
        {
            await WriteText(ctx, 404, "Not found on the stand-in.");
            return;
        }

        Account? caller;
        lock (state.Gate)
        {
            if (!CredentialsAccepted(ctx, out caller))
            {
                ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
        }

        JsonNode? body = null;
        if ((method == "POST" || method == "PUT") && !IsMultipart(ctx))
        {
            string text = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
            try
            {
                body = text.Trim().Length == 0 ? null : JsonNode.Parse(text, documentOptions: ParseOptions);
            }
            catch (JsonException)
            {
                await WriteText(ctx, 400, "The body is not JSON.");
                return;
            }
        }

        var route = new Route(segments);
        if (route.Is("Helper", "StreamedFileUpload") && method == "POST")
        {
            await StreamedFileUpload(ctx);
            return;
        }

        Reply reply;
        lock (state.Gate) reply = Dispatch(ctx, method, route, body, caller);
        if (reply.Text is not null) await WriteText(ctx, reply.Status, reply.Text);
        else await WriteJson(ctx, reply.Status, reply.Json);
    }

    /// <summary>An answer: JSON, or plain text when Text is set.</summary>
    private sealed record Reply(int Status, JsonNode? Json, string? Text);
    private static Reply Ok(JsonNode? json) => new(200, json, null);
    private static Reply Plain(int status, string text) => new(status, null, text);

    /// <summary>Case-insensitive view of a route: collection, action and the integer segments.</summary>
    private sealed class Route
    {
        public List<string> Segments { get; }
        public string Collection => Segments[0];
        public string? Action { get; }
        public List<int> Ids { get; }
        public string Path => string.Join('/', Segments);

        public Route(List<string> segments)
        {
            Segments = segments;
            Action = segments.Count > 1 && !int.TryParse(segments[1], out _) ? segments[1] : null;
            Ids = segments.Skip(1).Where(s => int.TryParse(s, out _)).Select(int.Parse).ToList();
        }

        public bool Is(string collection, string? action = null)
        {
            return Collection.Equals(collection, StringComparison.OrdinalIgnoreCase)
                && (action is null || string.Equals(Action, action, StringComparison.OrdinalIgnoreCase));
        }

        public bool ActionStartsWith(string prefix) => Action?.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) == true;
    }

    private bool CredentialsAccepted(HttpContext ctx, out Account? caller)
    {
        caller = null;
        string? bearer = BearerToken(ctx);
        if (bearer is not null)
        {
            caller = state.AccountForToken(bearer);
            return caller is not null;
        }
        if (ctx.Request.Headers.TryGetValue("AppKey", out var appKey)) return !string.IsNullOrWhiteSpace(appKey.ToString());
        if (ctx.Request.Query.ContainsKey("consumer_key") || ctx.Request.Query.ContainsKey("consumer_secret"))
        {
            return !string.IsNullOrEmpty(ctx.Request.Query["consumer_key"]) && !string.IsNullOrEmpty(ctx.Request.Query["consumer_secret"]);
        }
        return true;
    }

    private Reply Dispatch(HttpContext ctx, string method, Route route, JsonNode? body, Account? caller)
    {
        if (route.Is("Authorize") || route.Is("Account"))
            return AccountRoutes(ctx, method, route, body);
        if (route.Is("mobileauth") && method == "GET")
            return SignInService(ctx, route);
        if (route.Is("Users", "DeleteAccount") && method == "DELETE")
            return DeleteAccount(caller);
        if (LearningReply(method, route = LearningRoute(route), body) is { } learningReply)
            return learningReply;
        if (ShoppingReply(method, route, body) is { } shoppingReply)
            return shoppingReply;
        if (TutorialReply(method, route) is { } tutorialReply) return tutorialReply;
        if (AssignmentContentReply(method, route, body) is { } contentReply) return contentReply;
        if (route.Is("AI"))
            return AiReply(route, body);
        if ((route.Is("Users") || route.Is("StaffMembers", "GetBranchesForStaffMember")) && RoleReply(method, route, body, caller) is { } roleReply)
            return roleReply;
        if (SchoolViewReply(method, route, body, caller) is { } schoolView)
            return schoolView;
        if (AssignmentViewReply(method, route, caller) is { } assignmentView)
            return assignmentView;
        if (ResultViewReply(method, route) is { } resultView)
            return resultView;
        if (SubjectResultViewReply(method, route) is { } subjectResultView)
            return subjectResultView;
        if (LeaveAndLostPropertyReply(method, route, body, caller) is { } familyView)
            return familyView;
        if (StaffViewReply(method, route, body) is { } staffView)
            return staffView;
        if (FeeReply(method, route, body) is { } feeView)
            return feeView;
        if (TimeTableViewReply(method, route, body, caller) is { } timeTableView)
            return timeTableView;
        if (AttendanceViewReply(method, route) is { } attendanceView)
            return attendanceView;
        if (caller is not null && NotificationReply(method, route, body, caller) is { } notificationReply)
            return notificationReply;
        if (method == "GET" && route.Is("Analytics", "GetStudentsForGrade") && route.Ids.Count > 0)
            return Ok(WithGrades(Listed("Students", s => Json.Int(Json.Property(s, "GradeId")) == route.Ids[0])));
        if (method == "GET" && route.Is("Teachers", "GetGradesForTeacher") && caller is not null)
        {
            var branches = LinkedRoleRecords(caller).Where(r => r.Role == "Teacher").SelectMany(r => BranchIds(r.Record)).ToHashSet();
            var grades = Listed("Grades", g => Json.Int(Json.Property(g, "BranchId")) is int b && branches.Contains(b));
            foreach (var grade in grades.OfType<JsonObject>())
                if (state.Collection("Branches").TryGetValue(Json.Int(Json.Property(grade, "BranchId"))!.Value, out var branch))
                {
                    var withSchool = Answer(branch);
                    if (state.Collection("Schools").TryGetValue(Json.Int(Json.Property(branch, "SchoolId")) ?? 0, out var school)) withSchool["School"] = Answer(school);
                    grade["Branch"] = withSchool;
                }
            return Ok(grades);
        }
        if (route.Is("Helper", "RegisterUploadWithExistingFile") && method == "POST")
            return RegisterUploadWithExistingFile(body);
        if (route.Is("Helper", "CreateTempFile") && method == "POST")
            return CreateTempFile(body);
        if (GradeFeeReply(method, route, body) is { } feeReply)
            return feeReply;
        if (method == "GET" && route.ActionStartsWith("GetRemoteDocs"))
            return RemoteDocs(route);
        if (method == "GET" && caller is not null && SchoolView(route, caller) is { } view)
            return view;
        if (method == "POST" && route.Is("StaffMembers", "AddStaffMember") && body is JsonObject staffPost)
            return AddStaffMember(staffPost);
        if (method == "GET" && route.Is("Users", "GetPaymentsForUser"))
            return PaymentsFor(caller);
        if (method == "GET" && route.Is("Students", "ShareFamilyLink") && route.Segments.Count > 2)
            return ShareFamilyLink(route, caller);
        if (method == "GET" && route.Segments.Any(s => s.StartsWith("Purchase", StringComparison.OrdinalIgnoreCase)))
            return Purchase(route, caller);

        if (method == "GET" && caller is not null && (route.ActionStartsWith("Validate") || route.ActionStartsWith("Verify"))
            && state.Collection(route.Collection + "/" + route.Action).Values.Any(r => Json.String(r, "Username") == caller.Username))
            return Plain(200, "Posted for this user.");

        return method switch
        {
            "GET" => GenericGet(route),
            "POST" => GenericPost(route, body),
            "PUT" => GenericPut(route, body),
            "DELETE" => GenericDelete(route),
            _ => Plain(405, "Method not allowed."),
        };
    }

    // ---------------------------------------------------------------- generic records

    private Reply GenericGet(Route route)
    {
        string? action = route.Action;
        bool single = action is null
            ? route.Ids.Count > 0
            : action.Contains("Detail", StringComparison.OrdinalIgnoreCase)
              || action.EndsWith("Dto", StringComparison.OrdinalIgnoreCase)
              || action.Equals("Get" + route.Collection.TrimEnd('s', 'S'), StringComparison.OrdinalIgnoreCase);

        if (route.ActionStartsWith("GetNew")) return Ok(new JsonObject());
        // A yes/no check the real server works out: nothing stored here says yes.
        if (route.ActionStartsWith("Validate") || route.ActionStartsWith("Verify")) return Plain(404, "Nothing on the stand-in says so.");
        if (single)
        {
            if (route.Ids.Count == 0) return Ok(new JsonObject());
            if (state.Collection(route.Collection).TryGetValue(route.Ids[0], out var record)) return Ok(WithReferences(Answer(record), 3));
            return Plain(404, "No such record on the stand-in.");
        }
        if (action is null || route.ActionStartsWith("GetExisting") || route.ActionStartsWith("GetAll" + route.Collection))
        {
            return Ok(new JsonArray(state.Collection(route.Collection).Values.Select(r => (JsonNode?)Answer(r)).ToArray()));
        }
        return Ok(new JsonArray(state.Collection(route.Collection + "/" + action).Values.Select(r => (JsonNode?)Answer(r)).ToArray()));
    }

    private Reply GenericPost(Route route, JsonNode? body)
    {
        if (route.ActionStartsWith("Get"))
        {
            var ids = body is JsonArray array ? array.Select(Json.Int).Where(i => i.HasValue).Select(i => i!.Value).ToHashSet() : new HashSet<int>();
            var found = state.Collection(route.Collection).Where(p => ids.Contains(p.Key)).Select(p => (JsonNode?)Answer(p.Value));
            return Ok(new JsonArray(found.ToArray()));
        }
        if (body is not JsonObject record) return Ok(body?.DeepClone());
        bool main = route.Action is null || route.ActionStartsWith("Post") || route.ActionStartsWith("Add");
        int id = state.Add(main ? route.Collection : route.Collection + "/" + route.Action, record);
        return Plain(200, id.ToString());
    }

    private Reply GenericPut(Route route, JsonNode? body)
    {
        if (route.Ids.Count == 0) return Plain(404, "No record id in the route.");
        if (body is not JsonObject record) return Ok(body?.DeepClone());
        int id = route.Ids[^1];
        bool main = route.Action is null || route.ActionStartsWith("Update");
        JsonObject? stored = null;
        if (main && !state.Collection(route.Collection).TryGetValue(id, out stored)) return Plain(404, "No such record on the stand-in.");
        if (stored is not null) KeepUploads(stored, record);
        state.Put(main ? route.Collection : route.Collection + "/" + route.Action, id, record);
        return Ok(Answer(record));
    }

    /// <summary>An edit names only the uploads it added and removed: the stored ones not removed stay before them.</summary>
    private void KeepUploads(JsonObject stored, JsonObject record)
    {
        if (Json.Property(record, "UploadIds") is null && Json.Property(record, "RemovedUploadURLs") is null) return;
        var removed = (Json.Property(record, "RemovedUploadURLs") as JsonArray ?? []).Select(u => u?.ToString() ?? "").ToList();
        var kept = (Json.Property(stored, "UploadIds") as JsonArray ?? []).Select(Json.Int).OfType<int>()
            .Where(i => !(state.Uploads.TryGetValue(i, out var upload) && removed.Any(r => r.EndsWith("/" + upload.Url, StringComparison.OrdinalIgnoreCase))));
        var ids = kept.Concat((Json.Property(record, "UploadIds") as JsonArray ?? []).Select(Json.Int).OfType<int>()).Distinct();
        foreach (string key in record.Select(p => p.Key).Where(k => k.Equals("UploadIds", StringComparison.OrdinalIgnoreCase) || k.Equals("Uploads", StringComparison.OrdinalIgnoreCase)).ToList()) record.Remove(key);
        record["UploadIds"] = new JsonArray(ids.Select(i => (JsonNode?)i).ToArray());
    }

    private Reply GenericDelete(Route route)
    {
        if (route.Ids.Count == 0 || !state.Collection(route.Collection).Remove(route.Ids[^1])) return Plain(404, "No such record on the stand-in.");
        return Plain(200, "");
    }

    /// <summary>A copy of a stored record to send; a record naming UploadIds also gets their Uploads.</summary>
    private JsonObject Answer(JsonObject record)
    {
        var copy = (JsonObject)record.DeepClone();
        if (Json.Property(copy, "ModelId") is null && Json.Property(copy, "Id") is { } recordId) copy["ModelId"] = recordId.DeepClone();
        if (Json.Property(copy, "UploadIds") is JsonArray uploadIds
            && Json.Property(copy, "Uploads") is not JsonArray { Count: > 0 })
        {
            var uploads = new JsonArray();
            foreach (int? id in uploadIds.Select(Json.Int))
            {
                if (id.HasValue && state.Uploads.TryGetValue(id.Value, out var upload))
                {
                    uploads.Add(new JsonObject { ["ModelId"] = upload.Id, ["Url"] = upload.Url });
                }
            }
            foreach (string key in copy.Select(p => p.Key).Where(k => k.Equals("Uploads", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                copy.Remove(key);
            }
            copy["Uploads"] = uploads;
        }
        return copy;
    }

    // ---------------------------------------------------------------- grade fees

    private IEnumerable<JsonObject> BranchGrades(int branchId) => GradesOf(branchId).Select(g => g.Record);

    /// <summary>The grade fee routes (see the top of this file); null for any other route.</summary>
    private Reply? GradeFeeReply(string method, Route route, JsonNode? body)
    {
        bool staffGrades = route.Is("StaffMembers", "GetGradesForStaffMember") && route.Ids.Count > 1;
        if (method == "GET" && ((route.Is("Grades", "GetGradesForFeeSetting") || route.Is("TimeTables", "GetGradesForTimeTableAutomation")) && route.Ids.Count > 0 || staffGrades))
        {
            int branchId = route.Ids[staffGrades ? 1 : 0];
            return Ok(new JsonArray(GradesOf(branchId).Select(p =>
            {
                var grade = Answer(p.Record);
                grade["ModelId"] = p.Id;
                grade["GradeLevel"] = Json.String(p.Record, "Level");
                return (JsonNode?)grade;
            }).ToArray()));
        }
        if (method == "POST" && route.Is("Grades", "SetGradeFees") && body is JsonObject dto && Json.Int(Json.Property(dto, "BranchId")) is int branch)
        {
            foreach (var pair in (Json.Property(dto, "GradeFeeList") as JsonArray ?? []).OfType<JsonObject>())
                foreach (var grade in BranchGrades(branch).Where(g => Json.String(g, "Level") == Json.String(pair, "Item1")))
                    grade["MonthlyFee"] = Json.Property(pair, "Item2")?.DeepClone();
            return null;
        }
        if (method == "GET" && route.Is("FeeVouchers", "CheckGradeMonthlyFeeStatus") && route.Ids.Count > 0)
        {
            return BranchGrades(route.Ids[0]).All(g => Json.Property(g, "MonthlyFee") is JsonValue) ? Plain(200, "") : Plain(409, "A grade of the branch has no monthly fee.");
        }
        if (method == "GET" && route.Is("FeeVouchers", "CheckPendingGenerationRequestStatus"))
        {
            return Ok(new JsonObject { ["Item1"] = false, ["Item2"] = 0, ["Item3"] = 0, ["Item4"] = 0 });
        }
        return null;
    }

    /// <summary>Adds to a record the records its "<Name>Id" fields refer to (see the top), levels deep.</summary>
    private JsonObject WithReferences(JsonObject record, int levels)
    {
        if (levels <= 0) return record;
        foreach (var (key, value) in record.ToList())
        {
            if (key.Length <= 2 || !key.EndsWith("Id") || Json.Int(value) is not int id) continue;
            string name = key[..^2];
            if (record[name] is not null || !(state.Collections.TryGetValue(name + "s", out var records) || state.Collections.TryGetValue(name + "es", out records))
                || !records.TryGetValue(id, out var referred)) continue;
            record[name] = WithReferences(Answer(referred), levels - 1);
        }
        return record;
    }

    // ---------------------------------------------------------------- roles and branches

    /// <summary>The role records: stored records with an AuthCode, with their collection and role name.</summary>
    private IEnumerable<(string Collection, int Id, JsonObject Record, string Role)> RoleRecords()
    {
        foreach (var (name, records) in state.Collections.Where(c => !c.Key.Contains('/')))
            foreach (var (id, record) in records)
                if (!string.IsNullOrEmpty(Json.String(record, "AuthCode")))
                    yield return (name, id, record, Json.String(record, "Role") ?? (name.EndsWith('s') ? name[..^1] : name));
    }

    private IEnumerable<(string Collection, int Id, JsonObject Record, string Role)> LinkedRoleRecords(Account account) =>
        RoleRecords().Where(r => state.RoleLinks.GetValueOrDefault((r.Collection, r.Id)) == account.ApplicationUserId);

    private JsonArray UserRoles(Account account) => new(LinkedRoleRecords(account).DistinctBy(r => r.Role)
        .Select(r => (JsonNode?)new JsonObject { ["RoleId"] = r.Id, ["RoleName"] = r.Role }).ToArray());

    private static IEnumerable<int> BranchIds(JsonObject record)
    {
        if (Json.Int(Json.Property(record, "BranchId")) is int branchId) yield return branchId;
        if (Json.Property(record, "Branches") is JsonArray branches)
            foreach (var branch in branches.OfType<JsonObject>().Select(Json.RecordId).Where(id => id > 0)) yield return branch;
    }

    /// <summary>The branches of the caller's role records of this role, as Tuple&lt;int, string&gt; {Item1: id, Item2: the stored Branches record's Name}.</summary>
    private JsonArray Listed(string collection, Func<JsonObject, bool> match) => new(state.Collection(collection)
        .Where(r => match(r.Value)).Select(r => { var copy = Answer(r.Value); copy["ModelId"] = r.Key; return (JsonNode?)copy; }).ToArray());

    /// <summary>The Users/... role and branch routes; null for any other Users route.</summary>
    private Reply? RoleReply(string method, Route route, JsonNode? body, Account? caller)
    {
        string? code = body is JsonObject dto ? Json.String(dto, "Code") : null;
        if (caller is null) return null;
        if (method == "GET" && route.Is("Users", "GetUserRoles")) return Ok(UserRoles(caller));
        if (method == "GET" && route.Is("Users", "GetUserRoleCodes"))
        {
            return Ok(new JsonArray(LinkedRoleRecords(caller)
                .Select(r => (JsonNode?)new JsonObject { ["Code"] = Json.String(r.Record, "AuthCode"), ["Details"] = r.Role }).ToArray()));
        }
        if (method == "GET" && route.Is("Users", "GetAppPoliciesForAllUserBranches"))
        {
            var roles = LinkedRoleRecords(caller).ToList();
            var policies = state.Collection("AppPolicies").Values
                .Where(p => Json.Int(Json.Property(p, "BranchId")) is int id && roles.Any(r => BranchIds(r.Record).Contains(id)))
                .Select(p =>
                {
                    var policy = Answer(p);
                    int branchId = Json.Int(Json.Property(p, "BranchId"))!.Value;
                    if (state.Collection("Branches").TryGetValue(branchId, out var branch)) policy["Branch"] = Answer(branch);
                    policy["UserRoles"] = new JsonArray(roles.Where(r => BranchIds(r.Record).Contains(branchId)).Select(r => r.Role).Distinct().Select(r => (JsonNode?)r).ToArray());
                    return (JsonNode?)policy;
                });
            return Ok(new JsonArray(policies.ToArray()));
        }
        if (method == "GET" && route.Is("StaffMembers", "GetBranchesForStaffMember") && route.Segments.Count > 2)
        {
            return Ok(new JsonArray(LinkedRoleRecords(caller).Where(r => r.Role.Equals(route.Segments[2], StringComparison.OrdinalIgnoreCase))
                .SelectMany(r => BranchIds(r.Record)).Distinct()
                .Select(id => (JsonNode?)new JsonObject
                {
                    ["Item1"] = id,
                    ["Item2"] = state.Collection("AppPolicies").Values.Where(p => Json.Int(Json.Property(p, "BranchId")) == id).Select(p => Json.String(p, "BranchFullName")).FirstOrDefault()
                        ?? (state.Collection("Branches").TryGetValue(id, out var b) ? Json.String(b, "Name") : ""),
                }).ToArray()));
        }
        if (method == "GET" && route.Is("Users", "GetAllowedModulesForNonBranchUsers"))
        {
            return Ok(new JsonArray(state.Collection("AllowedModulesForNonBranchUsers").Values
                .Select(m => Json.Int(Json.Property(m, "LogicalId"))).Where(i => i.HasValue).Select(i => (JsonNode?)i!.Value).ToArray()));
        }
        if (method != "POST" || code is null) return null;
        var withCode = RoleRecords().Where(r => Json.String(r.Record, "AuthCode") == code).ToList();
        string? OwnerOf((string Collection, int Id, JsonObject Record, string Role) r) => state.RoleLinks.GetValueOrDefault((r.Collection, r.Id));
        if (route.Is("Users", "UpdateSingleUserRoleViaCode") && route.Segments.Count > 2)
        {
            string change = route.Segments[2];
            if (change.Equals("Remove", StringComparison.OrdinalIgnoreCase))
            {
                var mine = withCode.Where(r => OwnerOf(r) == caller.ApplicationUserId).ToList();
                foreach (var r in mine) state.RoleLinks.Remove((r.Collection, r.Id));
                return mine.Count == 0 ? Plain(404, "No role of yours has this code.") : Plain(200, "0");
            }
            if (!change.Equals("Add", StringComparison.OrdinalIgnoreCase)) return null;
            if (withCode.Count == 0) return Plain(404, "No record has this code.");
            if (withCode.All(r => OwnerOf(r) == caller.ApplicationUserId)) return Plain(200, "2");
            if (withCode.Any(r => OwnerOf(r) is { } owner && owner != caller.ApplicationUserId)) return Plain(409, "This code is linked to another account.");
            foreach (var r in withCode) state.RoleLinks[(r.Collection, r.Id)] = caller.ApplicationUserId;
            return Plain(200, "1");
        }
        if (route.Is("Users", "UpdateMultipleUserRolesViaCodeAndNumber") && route.Segments.Count > 2)
        {
            string number = route.Segments[2].Replace(" ", "");
            var linked = withCode.Where(r => OwnerOf(r) is null && Json.String(r.Record, "ContactNumber")?.Replace(" ", "") == number).ToList();
            foreach (var r in linked) state.RoleLinks[(r.Collection, r.Id)] = caller.ApplicationUserId;
            return Plain(200, linked.Count.ToString());
        }
        return null;
    }

    /// <summary>The notification routes; null for any other route.</summary>
    private Reply? NotificationReply(string method, Route route, JsonNode? body, Account caller)
    {
        var roles = LinkedRoleRecords(caller).ToList();
        if (method == "POST" && route.Is("Notifications", "ScheduleNotification") && body is JsonObject { } scheduled && Json.Property(scheduled, "Notification") is JsonObject sent)
        {
            sent["DateTime"] = DateTime.Now;
            return Plain(200, state.Add("Notifications/ScheduleNotification", scheduled).ToString());
        }
        var seen = state.Collection("Notifications/SetSeenStatus").Values;
        if (method == "POST" && route.Is("Notifications", "SetSeenStatus") && Json.Int(body) is int seenId)
        {
            state.Add("Notifications/SetSeenStatus", new JsonObject { ["NotificationId"] = seenId, ["UserId"] = caller.ApplicationUserId });
            return Plain(200, seenId.ToString());
        }
        if (method == "GET" && route.Is("Notifications", "FetchTargetNotification"))
        {
            int after = route.Ids.FirstOrDefault(-1);
            var found = state.Collection("Notifications/ScheduleNotification")
                .Where(p => p.Key > after && Json.Property(p.Value, "Notification") is JsonObject n
                    && roles.Any(r => BranchIds(r.Record).Contains(Json.Int(Json.Property(n, "BranchId")) ?? -1)
                        && (string.IsNullOrEmpty(Json.String(n, "TargetRoles")) || Json.String(n, "TargetRoles")!.Contains(r.Role))))
                .Select(p =>
                {
                    var n = (JsonObject)Json.Property(Answer(p.Value), "Notification")!.DeepClone();
                    n["Id"] = p.Key;
                    if (Json.Property(Answer(p.Value), "Uploads") is JsonArray uploads) n["Uploads"] = uploads.DeepClone();
                    bool isSeen = seen.Any(m => Json.Int(Json.Property(m, "NotificationId")) == p.Key && Json.String(m, "UserId") == caller.ApplicationUserId);
                    return (JsonNode?)new JsonObject { ["Item1"] = isSeen, ["Item2"] = n };
                });
            return Ok(new JsonArray(found.ToArray()));
        }
        return null;
    }

    /// <summary>The school views listed at the top (a branch with its grades, its students and staff); null for other routes.</summary>
    private Reply? SchoolView(Route route, Account caller)
    {
        if (route.Is("Students", "GetBranchDetail") && route.Ids.Count > 0)
        {
            if (!state.Collection("Branches").TryGetValue(route.Ids[0], out var branch)) return Plain(404, "No such branch on the stand-in.");
            var answer = WithReferences(Answer(branch), 1);
            answer["Grades"] = new JsonArray(GradesOf(route.Ids[0]).Select(g => (JsonNode?)Answer(g.Record)).ToArray());
            return Ok(answer);
        }
        if (route.Is("StaffMembers", "GetStaffDetailsForAdministratorUsingBranchId") && route.Ids.Count > 0)
        {
            int branchId = route.Ids[0];
            state.Collection("Branches").TryGetValue(branchId, out var branch);
            var school = branch is not null && Json.Int(Json.Property(branch, "SchoolId")) is int schoolId && state.Collection("Schools").TryGetValue(schoolId, out var s) ? s : null;
            var staff = RoleRecords().Where(r => r.Role != "Parent" && BranchIds(r.Record).Contains(branchId)).Select(r => (JsonNode?)new JsonObject
            {
                ["ModelId"] = r.Id, ["FirstName"] = Json.String(r.Record, "FirstName"), ["LastName"] = Json.String(r.Record, "LastName"),
                ["FullName"] = $"{Json.String(r.Record, "FirstName")} {Json.String(r.Record, "LastName")}".Trim(),
                ["ContactNumber"] = Json.String(r.Record, "ContactNumber"), ["Role"] = r.Role, ["AuthCode"] = Json.String(r.Record, "AuthCode"),
                ["TagsList"] = new JsonArray(), ["TempUserId"] = Json.String(r.Record, "TempUserId"),
                ["UserId"] = state.RoleLinks.TryGetValue((r.Collection, r.Id), out var owner)
                    ? state.Collection("Users").Where(u => Json.String(u.Value, "ApplicationUserId") == owner).Select(u => (int?)u.Key).FirstOrDefault() : null,
            });
            return Ok(new JsonObject { ["Branches"] = new JsonArray(new JsonObject { ["BranchId"] = branchId, ["BranchName"] = branch is null ? null : Json.String(branch, "Name"),
                ["SchoolName"] = school is null ? null : Json.String(school, "Name"), ["StaffList"] = new JsonArray(staff.ToArray()) }) });
        }
        if (route.Is("Students", "GetAllStudentsForStaff") && route.Ids.Count > 0)
        {
            return Ok(new JsonArray(state.Collection("Students").Values.Where(r => Json.Int(Json.Property(r, "GradeId")) == route.Ids[0])
                .Select(r => (JsonNode?)Answer(r)).ToArray()));
        }
        if (route.Is("Students", "GetBranchUsingCode") && route.Segments.Count > 2)
        {
            var branches = state.Collection("Branches").Values;
            var schoolIds = branches.Where(b => Json.String(b, "ParentPinCode") == route.Segments[2]).Select(b => Json.Int(Json.Property(b, "SchoolId"))).ToHashSet();
            var schools = state.Collection("Schools").Where(s => schoolIds.Contains(s.Key)).Select(s =>
            {
                var school = Answer(s.Value);
                school["Branches"] = new JsonArray(branches.Where(b => Json.Int(Json.Property(b, "SchoolId")) == s.Key).Select(b =>
                {
                    var branch = Answer(b);
                    branch["Grades"] = new JsonArray(GradesOf(Json.RecordId(b)).Select(g => (JsonNode?)Answer(g.Record)).ToArray());
                    return (JsonNode?)branch;
                }).ToArray());
                return (JsonNode?)school;
            });
            return Ok(new JsonArray(schools.ToArray()));
        }
        return null;
    }

    /// <summary>POST StaffMembers/AddStaffMember: each added StaffDTO becomes a role record of its role in the DTO's branch.</summary>
    private Reply AddStaffMember(JsonObject dto)
    {
        var ids = new List<int>();
        foreach (var staff in (Json.Property(dto, "AddedStaffDTOsForThisMember") as JsonArray ?? []).OfType<JsonObject>())
        {
            string role = Json.String(staff, "Role") ?? "StaffMember";
            ids.Add(state.Add(role + "s", new JsonObject
            {
                ["FirstName"] = Json.String(staff, "FirstName"), ["LastName"] = Json.String(staff, "LastName"),
                ["ContactNumber"] = Json.String(staff, "ContactNumber"), ["AuthCode"] = Json.String(staff, "AuthCode"),
                ["BranchId"] = Json.Int(Json.Property(dto, "BranchId")), ["TempUserId"] = Json.String(staff, "TempUserId"),
            }));
        }
        return ids.Count == 0 ? Plain(400, "No staff role to add.") : Plain(200, ids[0].ToString());
    }

    // ---------------------------------------------------------------- accounts and tokens

    private Reply AccountRoutes(HttpContext ctx, string method, Route route, JsonNode? body)
    {
        var dto = body as JsonObject;
        if (method == "GET" && route.Is("Authorize", "CheckIfUsernameExists") && route.Segments.Count > 2)
        {
            string name = string.Join('/', route.Segments.Skip(2));
            return state.Accounts.ContainsKey(name) ? Plain(409, "Registered.") : Plain(200, "Available.");
        }
        if (method == "GET" && route.Is("Authorize", "ValidateToken"))
        {
            string? token = BearerToken(ctx);
            return token is not null && state.AccountForToken(token) is not null ? Plain(200, "Valid.") : Plain(401, "Not a token of this server.");
        }
        if (method == "POST" && route.Is("Account", "Register") && dto is not null) return Register(dto);
        if (method == "POST" && route.Is("Authorize") && route.ActionStartsWith("Validate") && route.Action!.EndsWith("User", StringComparison.OrdinalIgnoreCase) && dto is not null)
        {
            return ValidateUser(dto);
        }
        if (method == "POST" && route.Is("Authorize", "RequestJWT") && dto is not null) return RequestJwt(dto);
        if (method == "POST" && route.Is("Account", "ResetPassword") && dto is not null)
        {
            string? name = Json.String(dto, "Username");
            string? password = Json.String(dto, "NewPassword");
            if (name is null || string.IsNullOrEmpty(password) || !state.Accounts.TryGetValue(name, out var account))
            {
                return Plain(404, "No such account.");
            }
            account.Password = password;
            return Plain(200, "");
        }
        if (method == "GET" && route.Is("Authorize") && route.Segments.Count > 2 && (route.Action == "GenerateAndSendOtpToDestination"
            || route.Action == "GenerateAndSendOtpToRegisteredUser" || route.Action == "RecoverUsernameViaEmail"))
        {
            string destination = string.Join('/', route.Segments.Skip(2));
            string otp = string.Concat(Enumerable.Range(0, 6).Select(_ => RandomNumberGenerator.GetInt32(10)));
            string authGuid = Guid.NewGuid().ToString();
            state.Otps[authGuid] = otp;
            Send(destination, "Your PIN code is " + otp);
            return Plain(200, authGuid);
        }
        if (method == "POST" && route.Is("Authorize", "ValidateOTP") && dto is not null)
        {
            string authGuid = Json.String(dto, "AuthGuid") ?? "";
            return state.Otps.TryGetValue(authGuid, out var otp) && otp == Json.String(dto, "OTP") && state.Otps.Remove(authGuid)
                ? Plain(200, "Verified.") : Plain(400, "Wrong or unknown PIN code.");
        }
        if (method == "GET" && route.Is("Authorize", "SendSmsOrEmail") && route.Segments.Count > 3)
        {
            Send(Uri.UnescapeDataString(route.Segments[2]), Uri.UnescapeDataString(string.Join('/', route.Segments.Skip(3))));
            return Plain(200, "Sent.");
        }
        if (method == "GET" && route.Is("Authorize", "SendSmsOrEmailToDestination") && route.Segments.Count > 3)
        {
            Send(Uri.UnescapeDataString(route.Segments[^1]), Uri.UnescapeDataString(string.Join('/', route.Segments.Skip(2).SkipLast(1))));
            return Plain(200, "Sent.");
        }
        return Plain(404, "The stand-in has no such account service (no meetings).");
    }

    /// <summary>The providers' sign-in service (see the route list): a browser signs a session in, the app polls for it.</summary>
    private Reply SignInService(HttpContext ctx, Route route)
    {
        var segments = route.Segments;
        if (segments.Count == 6 && segments[2].Equals("manual", StringComparison.OrdinalIgnoreCase) && segments[3].Equals("start", StringComparison.OrdinalIgnoreCase))
        {
            string? email = ctx.Request.Query["email"].FirstOrDefault();
            if (string.IsNullOrWhiteSpace(email)) return Plain(400, "Nobody signed in with the provider.");
            if (!state.SignInPasswords.ContainsKey(email)) state.SignInPasswords[email] = Convert.ToHexString(RandomNumberGenerator.GetBytes(12));
            state.SignInSessions[segments[5]] = email;
            return Plain(200, $"Signed in with {segments[4]} as {email}. You can return to the app.");
        }
        if (segments.Count == 4 && segments[2].Equals("RetrieveWindowsAuthResult", StringComparison.OrdinalIgnoreCase))
        {
            return state.SignInSessions.TryGetValue(segments[3], out var email)
                ? Ok(new JsonObject { ["Item1"] = email, ["Item2"] = state.SignInPasswords[email] })
                : Plain(404, "Not signed in yet.");
        }
        return Plain(404, "The stand-in has no such sign-in route.");
    }

    /// <summary>
    /// There is no SMS or e-mail gateway here: a message is kept in the outbox and written to the
    /// console, where the person trying the app reads it (and tests read GET /test/outbox).
    /// </summary>
    private void Send(string destination, string message)
    {
        state.Outbox.Add(new JsonObject { ["Destination"] = destination, ["Message"] = message });
        Console.WriteLine($"[outbox] to {destination}: {message}");
    }

    private static string? FamilyId(JsonObject user) => Json.Property(user, "Family") is JsonObject family ? Json.String(family, "FamilyGuid") : null;

    private Reply ShareFamilyLink(Route route, Account? caller)
    {
        var user = state.Collection("Users").Values.FirstOrDefault(u => caller is not null && Json.String(u, "ApplicationUserId") == caller.ApplicationUserId);
        if (user is null || string.IsNullOrEmpty(FamilyId(user))) return Plain(404, "The caller has no family.");
        Send(string.Join('/', route.Segments.Skip(2)), "Your Family ID is " + FamilyId(user));
        return Plain(200, "Sent.");
    }

    private Reply Register(JsonObject dto)
    {
        string? name = Json.String(dto, "Username");
        string? password = Json.String(dto, "Password");
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password)) return Plain(400, "Username and Password are required.");
        if (state.Accounts.ContainsKey(name))
        {
            return Ok(new JsonObject { ["ApplicationUserId"] = null });
        }
        bool isVirtual = Json.Property(dto, "IsVirtualUser") is JsonValue v && v.TryGetValue(out bool flag) && flag;
        var account = new Account(name, Json.String(dto, "Email"), isVirtual, Guid.NewGuid().ToString()) { Password = password };
        state.Accounts[name] = account;
        return Ok(new JsonObject { ["ApplicationUserId"] = account.ApplicationUserId });
    }

    private Reply ValidateUser(JsonObject dto)
    {
        string name = Json.String(dto, "AppToken") ?? "";
        string password = Json.String(dto, "AppSecret") ?? "";
        var answer = new JsonObject { ["CloudNotificationTokens"] = new JsonArray(), ["UserRoles"] = new JsonArray() };
        if (!state.Accounts.TryGetValue(name, out var account)) answer["AccountValidationCode"] = "UserNameFailure";
        else if (account.Password != password) answer["AccountValidationCode"] = "PasswordFailure";
        else
        {
            var user = state.Collection("Users").FirstOrDefault(p => Json.String(p.Value, "ApplicationUserId") == account.ApplicationUserId);
            answer["AccountValidationCode"] = "Success";
            answer["ApplicationUserId"] = account.ApplicationUserId;
            answer["UserId"] = user.Value is null ? -1 : user.Key;
            answer["UserRoles"] = UserRoles(account);
        }
        return Ok(answer);
    }

    private Reply RequestJwt(JsonObject dto)
    {
        string name = Json.String(dto, "AppToken") ?? "";
        string password = Json.String(dto, "AppSecret") ?? "";
        if (!state.Accounts.TryGetValue(name, out var account) || account.Password != password)
        {
            return Plain(401, "Unknown username or wrong password.");
        }
        string token = state.IssueToken(account, out DateTime expires);
        return Ok(new JsonObject { ["Token"] = token, ["Expires"] = expires.ToString("o") });
    }

    private Reply DeleteAccount(Account? caller)
    {
        if (caller is null) return Plain(401, "Deleting an account needs its token.");
        state.Accounts.Remove(caller.Username);
        foreach (string token in state.Tokens.Where(t => t.Value.Account == caller).Select(t => t.Key).ToList()) state.Tokens.Remove(token);
        return Plain(200, "");
    }

    // ---------------------------------------------------------------- files

    private static bool IsMultipart(HttpContext ctx)
    {
        return ctx.Request.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true;
    }

    /// <summary>Reads the one file part itself: the app sends it as "attachment", which ASP.NET's form reader skips.</summary>
    private async Task StreamedFileUpload(HttpContext ctx)
    {
        string? boundary = IsMultipart(ctx) && MediaTypeHeaderValue.TryParse(ctx.Request.ContentType, out var mediaType)
            ? HeaderUtilities.RemoveQuotes(mediaType.Boundary).Value
            : null;
        if (string.IsNullOrEmpty(boundary))
        {
            await WriteText(ctx, 400, "Expected a multipart body.");
            return;
        }
        var reader = new MultipartReader(boundary, ctx.Request.Body);
        for (var section = await reader.ReadNextSectionAsync(); section is not null; section = await reader.ReadNextSectionAsync())
        {
            if (!ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var disposition)) continue;
            string fileName = Path.GetFileName(HeaderUtilities.RemoveQuotes(disposition.FileNameStar.HasValue ? disposition.FileNameStar : disposition.FileName).Value ?? "");
            if (fileName.Length == 0) continue;
            string folder = string.Join('/', (HeaderUtilities.RemoveQuotes(disposition.Name).Value ?? "")
                .Split('/', '\\').Where(s => s.Length > 0 && s != "." && s != ".."));
            using var bytes = new MemoryStream();
            await section.Body.CopyToAsync(bytes);
            Upload upload;
            lock (state.Gate) upload = state.AddUpload(folder.Length == 0 ? "Files" : folder, fileName, bytes.ToArray());
            await WriteText(ctx, 200, upload.Id.ToString());
            return;
        }
        await WriteText(ctx, 400, "No file part in the upload.");
    }

    private Reply RegisterUploadWithExistingFile(JsonNode? body)
    {
        string url = body is JsonObject dto ? Json.String(dto, "Url") ?? "" : "";
        if (url.Contains("://")) url = new Uri(url).AbsolutePath;
        var segments = Uri.UnescapeDataString(url).Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        if (segments.Count > 0 && segments[0].Equals("api", StringComparison.OrdinalIgnoreCase)) segments.RemoveAt(0);
        string path = string.Join('/', segments);
        if (!state.Files.ContainsKey(path)) return Plain(404, "No such file on the stand-in.");
        var existing = state.Uploads.Values.FirstOrDefault(u => u.Url.Equals(path, StringComparison.OrdinalIgnoreCase));
        var upload = new Upload(state.NextId(), existing?.Folder ?? Path.GetDirectoryName(path)!.Replace('\\', '/'), path);
        state.Uploads[upload.Id] = upload;
        return Plain(200, upload.Id.ToString());
    }

    private Reply CreateTempFile(JsonNode? body)
    {
        var dto = body as JsonObject;
        string extension = (dto is null ? null : Json.String(dto, "FileExtension"))?.Trim('.') ?? "txt";
        string path = $"Temp/{Guid.NewGuid():N}.{extension}";
        state.Files[path] = new StoredFile(Encoding.UTF8.GetBytes((dto is null ? null : Json.String(dto, "Data")) ?? ""), Path.GetFileName(path));
        return Ok(new JsonObject { ["Data"] = path, ["FileExtension"] = extension });
    }

    private Reply RemoteDocs(Route route)
    {
        string suffix = string.Join('/', route.Segments.Skip(2));
        var urls = state.Uploads.Values
            .Where(u => suffix.Length == 0 || u.Folder.Equals(suffix, StringComparison.OrdinalIgnoreCase) || u.Folder.EndsWith("/" + suffix, StringComparison.OrdinalIgnoreCase))
            .Select(u => u.Url).Distinct().Select(u => (JsonNode?)u);
        return Ok(new JsonArray(urls.ToArray()));
    }

    private async Task<bool> ServeFile(HttpContext ctx, string path)
    {
        StoredFile? file;
        lock (state.Gate) state.Files.TryGetValue(path, out file);
        if (file is null) return false;
        ctx.Response.ContentType = ContentTypes.TryGetContentType(file.FileName, out var type) ? type : "application/octet-stream";
        await ctx.Response.Body.WriteAsync(file.Bytes);
        return true;
    }

    // ---------------------------------------------------------------- payments

    private Reply Purchase(Route route, Account? caller)
    {
        var payment = new Payment(state.NextId(), caller?.ApplicationUserId, route.Path);
        state.Payments.Add(payment);
        return Ok(new JsonObject { ["Item1"] = payment.Id.ToString(), ["Item2"] = "" });
    }

    private Reply PaymentsFor(Account? caller)
    {
        var list = state.Payments.Where(p => caller is not null && p.ApplicationUserId == caller.ApplicationUserId);
        return Ok(new JsonArray(list.Select(p => (JsonNode?)PaymentSummary(p)).ToArray()));
    }

    private static JsonObject PaymentSummary(Payment p) => new()
    {
        ["PaymentId"] = p.Id.ToString(),
        ["PaymentProvider"] = "AsaanBill",
        ["Title"] = p.Title,
        ["GroupId"] = "Payments",
        ["GroupTitle"] = "Payments",
        ["Amount"] = null,
        ["AmountAfterDueDate"] = null,
        ["DueDate"] = null,
        ["Status"] = p.Paid ? "Paid" : "Pending",
    };

    /// <summary>TEST ONLY: GET /test/payments, POST /test/payments/{id}/paid. The app never calls these.</summary>
    private async Task TestRoutes(HttpContext ctx, string method, List<string> segments)
    {
        JsonNode? answer = null;
        int status = 404;
        lock (state.Gate)
        {
            if (method == "GET" && segments.Count == 2 && segments[1] == "outbox")
            {
                answer = new JsonArray(state.Outbox.Select(m => (JsonNode)m.DeepClone()).ToArray());
                status = 200;
            }
            else if (method == "GET" && segments.Count == 2 && segments[1] == "payments")
            {
                answer = new JsonArray(state.Payments.Select(p => (JsonNode?)PaymentSummary(p)).ToArray());
                status = 200;
            }
            else if (method == "POST" && segments.Count == 4 && segments[1] == "payments" && segments[3] == "paid"
                     && state.Payments.FirstOrDefault(p => p.Id.ToString() == segments[2]) is { } payment)
            {
                payment.Paid = true;
                answer = PaymentSummary(payment);
                status = 200;
            }
        }
        await WriteJson(ctx, status, answer);
    }

    // ---------------------------------------------------------------- AI (there is none)

    private Reply AiReply(Route route, JsonNode? body)
    {
        if (route.Segments.Any(s => s.Equals("SpeechToTextRevision", StringComparison.OrdinalIgnoreCase)))
        {
            return Ok(new JsonObject { ["Score"] = 0, ["KeyPointsCovered"] = new JsonArray(), ["KeyPointsMissed"] = new JsonArray() });
        }
        var received = new List<string>();
        if (body is JsonArray ids)
        {
            foreach (int? id in ids.Select(Json.Int))
            {
                received.Add(id.HasValue && state.Uploads.TryGetValue(id.Value, out var upload) ? upload.Url : $"upload {id} (unknown)");
            }
        }
        else if (body is not null) received.Add(body.ToJsonString());
        string text = $"Stand-in reply, no AI. Route: {route.Path}. Received: {(received.Count == 0 ? "nothing" : string.Join(", ", received))}.";
        return Ok(new JsonObject
        {
            ["Text"] = text,
            ["VerbatimTextPoint3"] = text,
            ["SpellingErrors"] = new JsonArray(),
            ["GrammarErrors"] = new JsonArray(),
            ["Questions"] = new JsonArray(text),
            ["Answers"] = new JsonArray(text),
            ["Hints"] = new JsonArray(),
        });
    }

    // ---------------------------------------------------------------- writing answers

    private static async Task WriteJson(HttpContext ctx, int status, JsonNode? answer)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(answer?.ToJsonString() ?? "null");
    }

    private static async Task WriteText(HttpContext ctx, int status, string text)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "text/plain; charset=utf-8";
        await ctx.Response.WriteAsync(text);
    }
}
