// Stands in for the app's backend API (ApiConstant.BaseAddress) and its file host (ApiConstant.S3BaseAddress, under /files/): minimal APIs answering from seed.json, state in memory.
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Stubs.Server;

public static class Program
{
    public static void Main(string[] args) => ServerHost.Build(args).Run();
}

public record EmailBody(string Email);
public record ForgotBody(string EmailAddress);
public record SignupBody(string Email, string Password, string FirstName, string LastName);
public record ProfileBody(string FirstName, string LastName, string Phone);
public record PasswordBody(string CurrentPassword, string NewPassword, string ConfirmPassword);
public record LibraryBody(long PerformanceId);

public static class ServerHost
{
    const double NearbyKm = 50;

    /// <summary>Builds and starts (without blocking) a server on url from a fresh copy of the seed; the store is app.Services.GetRequiredService&lt;Store&gt;().</summary>
    public static WebApplication Start(string url)
    {
        var app = Build(new[] { "--urls", url }, quiet: true);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static WebApplication Build(string[] args, bool quiet = false)
    {
        var baseDir = Path.GetDirectoryName(typeof(ServerHost).Assembly.Location);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = baseDir });
        if (quiet) builder.Logging.ClearProviders();
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var store = Store.Load(Path.Combine(baseDir, "seed.json"));
        builder.Services.AddSingleton(store);
        var files = Path.GetFullPath(Path.Combine(baseDir, "files"));
        store.WriteFiles(files);

        var app = builder.Build();
        // Some constants give "//api/...": collapse repeated slashes before routing (routes ignore case).
        app.Use((ctx, next) =>
        {
            ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/"));
            return next(ctx);
        });
        app.UseRouting();
        Map(app, store, files);
        return app;
    }

    static IResult Error(int status, string message) => Results.Json(new { Message = new[] { message } }, statusCode: status);

    static IResult Success(object data) => Results.Json(new { Data = data, IsSuccess = true, HasError = false });

    static readonly IResult Unauthorized = Error(401, "Authorization has been denied for this request.");

    static Account Bearer(Store store, HttpRequest request)
    {
        var token = request.Headers.Authorization.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        return token != null && store.Tokens.TryGetValue(token, out var account) ? account : null;
    }

    static object Summary(Store store, Performance p) => new
    {
        p.Id, p.Title, p.VenueName, CityName = store.CityName(p), p.Description, p.BroadcastDateTime, p.HasProgramPdf,
        p.ModifiedDate, p.Status, p.PerformanceState
    };

    static object Profile(Account a) => new
    {
        a.Id, a.Email, UserName = a.Email, a.FirstName, a.LastName, a.Phone, a.Role,
        a.SocialMediaType, SocialMedaiId = a.SocialMediaId, CreateDate = a.CreateDate.ToString("s")
    };

    static IEnumerable<Performance> Near(Store store, double? lat, double? lng) =>
        lat is null || lng is null ? Enumerable.Empty<Performance>() :
        store.Performances.Where(p => !p.IsDemo)
            .Select(p => (p, km: Store.Distance(lat.Value, lng.Value, p.Lat, p.Lng)))
            .Where(x => x.km <= NearbyKm).OrderBy(x => x.km).Select(x => x.p);

    static void Map(WebApplication app, Store store, string files)
    {
        // Token: form grant_type=password with Username/Password, or isSocalMedia with socialMediaType and accessToken.
        app.MapPost("/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            Account account;
            lock (store)
            {
                if (bool.TryParse(form["isSocalMedia"], out var social) && social)
                {
                    string type = form["socialMediaType"], accessToken = form["accessToken"];
                    if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(accessToken))
                        return Results.Json(new { error = "invalid_grant", error_description = "The social media token is missing." }, statusCode: 400);
                    if (type.Equals("FACEBOOK", StringComparison.OrdinalIgnoreCase)) type = "FB";
                    account = store.Accounts.FirstOrDefault(a => a.SocialMediaType == type && a.SocialMediaId == accessToken);
                    if (account == null)
                    {
                        account = store.Add(new Account { FirstName = type, LastName = "User", Role = "Audience", SocialMediaType = type, SocialMediaId = accessToken });
                        account.Email = $"{type.ToLowerInvariant()}{account.Id}@social.example";
                    }
                }
                else
                {
                    if (form["grant_type"] != "password")
                        return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
                    account = store.Find(form["Username"]);
                    if (account == null || account.Password == null || account.Password != form["Password"])
                        return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                }
            }
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            store.Tokens[token] = account;
            return Results.Json(new { access_token = token, token_type = "bearer", userName = account.Email, account.Email, account.Role });
        });

        app.MapPost("/Api/Account/AudienceRegister", (SignupBody body) =>
        {
            if (string.IsNullOrWhiteSpace(body?.Email) || string.IsNullOrEmpty(body.Password))
                return Error(400, "Email and password are required.");
            lock (store)
            {
                if (store.Find(body.Email) != null) return Error(400, "An account with this email address already exists.");
                var account = store.Add(new Account { Email = body.Email.Trim(), Password = body.Password, FirstName = body.FirstName, LastName = body.LastName, Role = "Audience" });
                return Success(new { account.Email, account.Role });
            }
        });

        app.MapPost("/Api/Account/CheckEmail", (EmailBody body) => Results.Json(store.Find(body?.Email) != null));

        app.MapPost("/api/Account/ForgotPassword", (ForgotBody body) =>
            store.Find(body?.EmailAddress) is { } account
                ? Success($"A password reset link has been sent to {account.Email}.")
                : Error(400, "Account does not exist."));

        app.MapPost("/api/Account/ChangePassword", (HttpRequest request, PasswordBody body) =>
        {
            var account = Bearer(store, request);
            if (account == null) return Unauthorized;
            if (account.Password != body.CurrentPassword) return Error(400, "Current password is incorrect.");
            if (string.IsNullOrEmpty(body.NewPassword) || body.NewPassword != body.ConfirmPassword) return Error(400, "The new password and confirmation password do not match.");
            account.Password = body.NewPassword;
            return Success(true);
        });

        app.MapGet("/api/User/GetProfile", (HttpRequest request) => Bearer(store, request) is { } a ? Results.Json(Profile(a)) : Unauthorized);

        app.MapPost("/api/User/UpdateProfile", (HttpRequest request, ProfileBody body) =>
        {
            var account = Bearer(store, request);
            if (account == null) return Unauthorized;
            if (string.IsNullOrWhiteSpace(body.FirstName) || string.IsNullOrWhiteSpace(body.LastName)) return Error(400, "First name and last name are required.");
            (account.FirstName, account.LastName, account.Phone) = (body.FirstName.Trim(), body.LastName.Trim(), body.Phone);
            return Success(Profile(account));
        });

        app.MapGet("/api/Mobile/GetStaticLinks", () => Results.Json(store.StaticLinks));

        app.MapGet("/Api/City/GetCityHavingVenue", () => Results.Json(store.Cities
            .Where(c => store.Performances.Any(p => !p.IsDemo && p.CityId == c.Id))
            .Select(c => new { c.Id, c.Name, c.Country, c.ImageName })));

        app.MapGet("/Api/Performances/GetCityPerformance", (long cityId) => Results.Json(store.Performances
            .Where(p => !p.IsDemo && p.CityId == cityId).OrderBy(p => p.BroadcastDateTime).Select(p => Summary(store, p))));

        app.MapGet("/Api/Performances/GetNearByPerformance", (double? lat, double? lng) =>
            Results.Json(Near(store, lat, lng).Select(p => Summary(store, p))));

        app.MapGet("/Api/Performances/GetLivePerformance", (double? lat, double? lng) =>
            Results.Json(Near(store, lat, lng).Where(p => p.IsLive).Select(p => Summary(store, p))));

        // The title of the nearest live performance, or "" when none is near.
        app.MapGet("/Api/Performances/CheckLivePerformance", (double? lat, double? lng) =>
            Results.Json(Near(store, lat, lng).FirstOrDefault(p => p.IsLive)?.Title ?? ""));

        app.MapGet("/api/Performances/GetDemoPerformances", () =>
            Results.Json(store.Performances.Where(p => p.IsDemo).Select(p => Summary(store, p))));

        // The download: pieces with sections and slides, and the performance's details; a signed-in caller gets it in their library.
        app.MapGet("/Api/Performances/GetPerformanceTimeline", (HttpRequest request, long performanceId) =>
        {
            var p = store.Performance(performanceId);
            if (p == null) return Error(404, "Performance not found.");
            var account = Bearer(store, request);
            if (account != null) lock (store) if (!account.Library.Contains(p.Id)) account.Library.Add(p.Id);
            return Results.Json(new { Pieces = p.Pieces, PerformanceDetail = Summary(store, p) });
        });

        app.MapGet("/api/Performances/GetPerformanceState", (long id) =>
            store.Performance(id) is { } p ? Results.Json(new { p.Id, p.Status, p.PerformanceState }) : Error(404, "Performance not found."));

        app.MapGet("/Api/Broadcast/GetPerformanceBroadcast", (long performanceId) =>
        {
            var p = store.Performance(performanceId);
            if (p?.Broadcast == null) return Error(404, "No broadcast for this performance.");
            var b = p.Broadcast;
            return Results.Json(new { p.Id, OrchestraId = 0, PerformanceId = p.Id, b.CurrentPieceId, b.CurrentSectionId, b.CurrentSlideId, b.IsIntermission, b.IsEndingIntermission });
        });

        app.MapGet("/Api/PerformanceLibrary/GetPerformanceLibrary", (HttpRequest request) =>
        {
            var account = Bearer(store, request);
            if (account == null) return Unauthorized;
            lock (store) return Results.Json(account.Library.Select(store.Performance).Where(p => p != null).Select(p => Summary(store, p)).ToList());
        });

        app.MapPost("/api/PerformanceLibrary/Delete", (HttpRequest request, LibraryBody body) =>
        {
            var account = Bearer(store, request);
            if (account == null) return Unauthorized;
            lock (store) return account.Library.Remove(body.PerformanceId) ? Success(true) : Error(400, "The performance is not in your library.");
        });

        // The file host: cityimage/{name}, slide/background/{name}, programpdf/{id}.pdf.
        app.MapGet("/files/{**path}", (string path) =>
        {
            var full = Path.GetFullPath(Path.Combine(files, path ?? ""));
            if (!full.StartsWith(files + Path.DirectorySeparatorChar) || !File.Exists(full)) return Error(404, "File not found.");
            return Results.File(full, full.EndsWith(".pdf") ? "application/pdf" : "image/png");
        });
    }
}
