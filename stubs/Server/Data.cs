// Stands in for the backend API's database: the seed (cities, performances, links, accounts) and the live state (tokens, libraries), kept in memory.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Stubs.Server;

public class City { public long Id { get; set; } public string Name { get; set; } public string Country { get; set; } public string ImageName { get; set; } }

public class StaticLinks { public string AboutUsLink { get; set; } public string FeedbackLink { get; set; } }

public class Broadcast
{
    public long CurrentPieceId { get; set; }
    public long CurrentSectionId { get; set; }
    public long CurrentSlideId { get; set; }
    public bool IsIntermission { get; set; }
    public bool IsEndingIntermission { get; set; }
}

public class Performance
{
    public long Id { get; set; }
    public string Title { get; set; }
    public string VenueName { get; set; }
    public long CityId { get; set; }
    public double Lat { get; set; }
    public double Lng { get; set; }
    public string Description { get; set; }
    public DateTime BroadcastDateTime { get; set; }
    public DateTime ModifiedDate { get; set; }
    public bool HasProgramPdf { get; set; }
    public string Status { get; set; }
    public string PerformanceState { get; set; }
    public Broadcast Broadcast { get; set; }
    /// <summary>Pieces -> Sections -> Slides as sent to the app; PieceId/SectionId are filled in on load.</summary>
    public JsonArray Pieces { get; set; }
    public bool IsDemo => Status == "Demo";
    public bool IsLive => PerformanceState == "Live";
    public IEnumerable<JsonObject> Sections => Pieces.Select(p => p.AsObject()).SelectMany(p => p["Sections"].AsArray().Select(s => s.AsObject()));
    public IEnumerable<JsonObject> Slides => Sections.SelectMany(s => s["Slides"].AsArray().Select(x => x.AsObject()));
}

public class Account
{
    public long Id { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Phone { get; set; }
    public string Role { get; set; }
    public string SocialMediaType { get; set; }
    public string SocialMediaId { get; set; }
    public DateTime CreateDate { get; set; } = DateTime.UtcNow;
    public List<long> Library { get; set; } = new();
}

public class Store
{
    public List<City> Cities { get; set; } = new();
    public List<Performance> Performances { get; set; } = new();
    public StaticLinks StaticLinks { get; set; }
    public List<Account> Accounts { get; set; } = new();
    /// <summary>Bearer token -> account.</summary>
    [JsonIgnore] public ConcurrentDictionary<string, Account> Tokens { get; } = new();

    public static Store Load(string seedFile)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(seedFile));
        foreach (var p in store.Performances)
            foreach (var piece in p.Pieces.Select(x => x.AsObject()))
                foreach (var section in piece["Sections"].AsArray().Select(x => x.AsObject()))
                {
                    section["PieceId"] = piece["Id"].GetValue<long>();
                    foreach (var slide in section["Slides"].AsArray().Select(x => x.AsObject()))
                    {
                        slide["PieceId"] = piece["Id"].GetValue<long>();
                        slide["SectionId"] = section["Id"].GetValue<long>();
                    }
                }
        return store;
    }

    public Performance Performance(long id) => Performances.FirstOrDefault(p => p.Id == id);

    public Account Find(string email) => Accounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    public Account Add(Account account)
    {
        account.Id = Accounts.Count == 0 ? 1 : Accounts.Max(a => a.Id) + 1;
        Accounts.Add(account);
        return account;
    }

    public string CityName(Performance p) => Cities.FirstOrDefault(c => c.Id == p.CityId)?.Name ?? "Demo";

    /// <summary>Great-circle distance in km.</summary>
    public static double Distance(double lat1, double lng1, double lat2, double lng2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lng2 - lng1) / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }

    /// <summary>Writes the file host's files named by the data (city images, slide backgrounds, program PDFs) where missing.</summary>
    public void WriteFiles(string folder)
    {
        var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNwSJjwHwAERAIwF2U/hgAAAABJRU5ErkJggg==");
        var files = new Dictionary<string, byte[]>();
        foreach (var c in Cities.Where(c => !string.IsNullOrEmpty(c.ImageName))) files[$"cityimage/{c.ImageName}"] = png;
        files["cityimage/city_2"] = png; // the app's own demo entry (AllLocationViewModel)
        foreach (var p in Performances)
        {
            if (p.HasProgramPdf) files[$"programpdf/{p.Id}.pdf"] = Pdf($"Programme: {p.Title}");
            foreach (var s in p.Slides)
            {
                var bg = (string)s["BackgroundImageName"];
                if (!string.IsNullOrEmpty(bg)) files[$"slide/background/{bg}"] = png;
            }
        }
        foreach (var (name, bytes) in files)
        {
            var path = Path.Combine(folder, name);
            if (File.Exists(path)) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>A one-page PDF showing one line of text.</summary>
    static byte[] Pdf(string text)
    {
        var content = $"BT /F1 14 Tf 20 50 Td ({text.Replace("(", "").Replace(")", "")}) Tj ET";
        string[] objects =
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 100] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var sb = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(sb.Length);
            sb.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = sb.Length;
        sb.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) sb.Append($"{o:D10} 00000 n \n");
        sb.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(sb.ToString());
    }
}
