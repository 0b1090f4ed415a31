// Stand-in for the school portal web API (not the real server): the order view the shopping jobs
// read, worked out from the order the app posted (Orders/AddOrder stores the Order model).
//   POST Orders/AddOrder -> stored as any record, its DateTime set to the time received (the real
//        server dates an order when it stores it; the app's checkout sends none).
//   GET  Orders/GetOrderDetail/{id} -> the stored Order as OrderDetailDTO: the model's Status is the
//        DTO's OrderStatus and its PurchasableItemsBundle the DTO's PurchasedItemBundles (the real
//        server maps the model to its DTO); 404 when there is no such order.
// Bundles (what a school's book list per grade is; the books come from a publisher, posted to
// Products/Books with the GradeId and, optionally, the SubjectId they belong to):
//   GET  Schools/GetAllSchoolGradesWithSubjectList/{schoolId} -> [GradeBookShoppingInfoDTO]: the Grades
//        of the school's Branches (ModelId, Name = "Name SectionName", BranchId, GradeLevel = Level, SectionName),
//        each with Subjects = its SubjectDTOs (its SubjectIds, else all Subjects), all IsSelected: a
//        grade's bundle covers its subjects (no elective A Level/FSc subjects are worked out here).
//   POST Grades/RetrieveBundle [GradeBookShoppingInfoDTO] -> [BookDTO]: for each posted grade the
//        Products/Books records with its GradeId (ModelId) whose SubjectId is missing or one of the
//        grade's selected Subjects, filtered by BundleType (Only Books = BookType Book, Only Note
//        Books = Workbook, Full/Entire Class = all); BookDTO {ModelId = book id, Name = Title,
//        GradeName = the grade's name, SchoolName, UnitPrice, BookType, ImageURL}.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The shopping views; null for any other route.</summary>
    private Reply? ShoppingReply(string method, Route route, JsonNode? body)
    {
        if (method == "GET" && route.Is("Schools", "GetAllSchoolGradesWithSubjectList") && route.Ids.Count > 0)
        {
            var branches = state.Collection("Branches").Where(b => Json.Int(Json.Property(b.Value, "SchoolId")) == route.Ids[0]).Select(b => b.Key).ToHashSet();
            return Ok(new JsonArray(state.Collection("Grades").Where(g => branches.Contains(Json.Int(Json.Property(g.Value, "BranchId")) ?? 0)).Select(g =>
            {
                var dto = GradeDto(g.Key, g.Value);
                dto["BranchId"] = Json.Property(g.Value, "BranchId")?.DeepClone();
                dto["GradeLevel"] = Json.Property(g.Value, "Level")?.DeepClone();
                dto["SectionName"] = Json.Property(g.Value, "SectionName")?.DeepClone() ?? "";
                var subjects = SubjectDtos(g.Value);
                foreach (var subject in subjects.OfType<JsonObject>()) subject["IsSelected"] = true;
                dto["Subjects"] = subjects;
                return (JsonNode?)dto;
            }).ToArray()));
        }
        if (method == "POST" && route.Is("Grades", "RetrieveBundle"))
        {
            var books = new JsonArray();
            foreach (var grade in (body as JsonArray ?? []).OfType<JsonObject>())
            {
                int gradeId = Json.Int(Json.Property(grade, "ModelId")) ?? 0;
                var subjectIds = (Json.Property(grade, "Subjects") as JsonArray ?? []).OfType<JsonObject>()
                    .Where(x => Json.Property(x, "IsSelected") is JsonValue v && v.TryGetValue(out bool picked) && picked).Select(x => Json.Int(Json.Property(x, "ModelId"))).ToHashSet();
                int bundleType = Json.Int(Json.Property(grade, "BundleType")) ?? 0;
                var stored = state.Collection("Grades").GetValueOrDefault(gradeId);
                var branch = state.Collection("Branches").GetValueOrDefault(Json.Int(Json.Property(stored ?? new JsonObject(), "BranchId")) ?? 0);
                string? school = NameOf("Schools", Json.Int(Json.Property(branch ?? new JsonObject(), "SchoolId")) ?? 0);
                foreach (var (id, book) in state.Collection("Products/Books").Select(p => (p.Key, p.Value)))
                {
                    int? subjectId = Json.Int(Json.Property(book, "SubjectId")), bookType = Json.Int(Json.Property(book, "BookType")) ?? 0;
                    if (Json.Int(Json.Property(book, "GradeId")) != gradeId || (subjectId.HasValue && !subjectIds.Contains(subjectId))) continue;
                    if ((bundleType == 1 && bookType != 0) || (bundleType == 2 && bookType != 1)) continue;
                    books.Add(new JsonObject
                    {
                        ["ModelId"] = id, ["Name"] = Json.String(book, "Title"), ["GradeName"] = stored is null ? Json.String(grade, "Name") : GradeDto(gradeId, stored)["Name"]?.DeepClone(),
                        ["SchoolName"] = school, ["UnitPrice"] = Json.Property(book, "UnitPrice")?.DeepClone(), ["BookType"] = bookType, ["ImageURL"] = Json.String(book, "ImageURL"),
                    });
                }
            }
            return Ok(books);
        }
        if (method == "POST" && route.Is("Orders", "AddOrder") && body is JsonObject placed) placed["DateTime"] = DateTime.Now;
        if (method != "GET" || !route.Is("Orders", "GetOrderDetail") || route.Ids.Count == 0) return null;
        if (!state.Collection("Orders").TryGetValue(route.Ids[0], out var order)) return Plain(404, "No such record on the stand-in.");
        var detail = WithReferences(Answer(order), 3);
        detail["OrderStatus"] = Json.Property(order, "Status")?.DeepClone();
        detail["PurchasedItemBundles"] = Json.Property(order, "PurchasableItemsBundle")?.DeepClone();
        return Ok(detail);
    }
}
