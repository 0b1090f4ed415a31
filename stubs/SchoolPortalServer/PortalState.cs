// Stand-in for the school portal web API and its SignalR hub (not the real server).
// This file is its memory: accounts the app registered, tokens issued, records as posted,
// uploaded files and payments. Everything lives in memory and is gone when the process stops.
// It is no AI and holds no canned data: it starts empty.

using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public record Account(string Username, string? Email, bool IsVirtual, string ApplicationUserId)
{
    public required string Password { get; set; }
}

public record StoredFile(byte[] Bytes, string FileName);

public record Upload(int Id, string Folder, string Url);

public record Payment(int Id, string? ApplicationUserId, string Title)
{
    public bool Paid { get; set; }
}

/// <summary>
/// All state of one stand-in instance. Every member must be used under <see cref="Gate"/>.
/// </summary>
public class PortalState
{
    public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(24);

    public readonly object Gate = new();

    private int lastId;

    public Dictionary<string, Account> Accounts { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, (Account Account, DateTime Expires)> Tokens { get; } = new();

    /// <summary>Collection name (the route's first segment, or "First/Action") to records by id.</summary>
    public Dictionary<string, SortedDictionary<int, JsonObject>> Collections { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Relative path below the web base (e.g. "Uploads/TempAI/7/a.wav") to bytes.</summary>
    public Dictionary<string, StoredFile> Files { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<int, Upload> Uploads { get; } = new();
    public List<Payment> Payments { get; } = new();

    /// <summary>PIN codes sent, by the auth guid handed back with them.</summary>
    public Dictionary<string, string> Otps { get; } = new();

    /// <summary>Sign-in service: by e-mail, the password made at that account's first sign-in with a provider.</summary>
    public Dictionary<string, string> SignInPasswords { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Sign-in service: by the app's session id, the e-mail signed in with.</summary>
    public Dictionary<string, string> SignInSessions { get; } = new();

    /// <summary>Role records linked to accounts by their code: (collection, record id) to ApplicationUserId.</summary>
    public Dictionary<(string Collection, int Id), string> RoleLinks { get; } = new();

    /// <summary>SMS and e-mail messages "sent" (there is no gateway): destination and text.</summary>
    public List<JsonObject> Outbox { get; } = new();

    /// <summary>One counter for every id this server hands out, so ids never repeat across collections.</summary>
    public int NextId() => ++lastId;

    public string IssueToken(Account account, out DateTime expires)
    {
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        expires = DateTime.UtcNow + TokenLifetime;
        Tokens[token] = (account, expires);
        return token;
    }

    /// <summary>The account a token was issued to, or null when this server did not issue it (or it expired).</summary>
    public Account? AccountForToken(string token)
    {
        if (Tokens.TryGetValue(token, out var entry) && entry.Expires > DateTime.UtcNow
            && Accounts.ContainsKey(entry.Account.Username))
        {
            return entry.Account;
        }
        return null;
    }

    public SortedDictionary<int, JsonObject> Collection(string name)
    {
        if (!Collections.TryGetValue(name, out var records))
        {
            records = new SortedDictionary<int, JsonObject>();
            Collections[name] = records;
        }
        return records;
    }

    /// <summary>
    /// Stores a posted record. Its Id / ModelId (whichever it has; "Id" is added when it has
    /// neither) keeps a non-zero value it came with that the collection does not hold yet, or gets
    /// a fresh one: a POST adds a record and never replaces one. Returns the id.
    /// </summary>
    public int Add(string collection, JsonObject record)
    {
        int id = Json.RecordId(record);
        if (id <= 0 || Collection(collection).ContainsKey(id)) id = NextId();
        lastId = Math.Max(lastId, id);
        Json.SetRecordId(record, id);
        Collection(collection)[id] = record;
        return id;
    }

    /// <summary>Stores a record under the given id (replacing any record there) and sets its id properties.</summary>
    public void Put(string collection, int id, JsonObject record)
    {
        lastId = Math.Max(lastId, id);
        Json.SetRecordId(record, id);
        Collection(collection)[id] = record;
    }

    public Upload AddUpload(string folder, string fileName, byte[] bytes)
    {
        int id = NextId();
        string url = $"Uploads/{folder}/{id}/{fileName}";
        Files[url] = new StoredFile(bytes, fileName);
        var upload = new Upload(id, folder, url);
        Uploads[id] = upload;
        return upload;
    }
}

/// <summary>Small helpers for records kept as JsonObject, with property names matched ignoring case.</summary>
public static class Json
{
    private static readonly string[] IdNames = { "Id", "ModelId" };

    public static JsonNode? Property(JsonObject obj, string name)
    {
        foreach (var pair in obj) if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) return pair.Value;
        return null;
    }

    public static string? String(JsonObject obj, string name)
    {
        return Property(obj, name) is JsonValue value && value.TryGetValue(out string? text) ? text : null;
    }

    public static int? Int(JsonNode? node)
    {
        if (node is not JsonValue value) return null;
        if (value.TryGetValue(out int i)) return i;
        if (value.TryGetValue(out long l) && l is >= int.MinValue and <= int.MaxValue) return (int)l;
        if (value.TryGetValue(out double d) && d == Math.Floor(d) && Math.Abs(d) <= int.MaxValue) return (int)d;
        if (value.TryGetValue(out string? s) && int.TryParse(s, out int parsed)) return parsed;
        return null;
    }

    /// <summary>The first non-zero Id / ModelId of a record, or 0.</summary>
    public static int RecordId(JsonObject record)
    {
        foreach (string name in IdNames)
        {
            int? id = Int(Property(record, name));
            if (id is > 0) return id.Value;
        }
        return 0;
    }

    public static void SetRecordId(JsonObject record, int id)
    {
        bool set = false;
        foreach (string key in record.Select(p => p.Key).ToList())
        {
            if (IdNames.Contains(key, StringComparer.OrdinalIgnoreCase))
            {
                record[key] = id;
                set = true;
            }
        }
        if (!set) record["Id"] = id;
    }
}
