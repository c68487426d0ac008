// Stand-in for the restaurant's server (and the push-registration server), which can't be had
// here: a small working replacement serving the API the waiter app calls, with the same Shared
// DTOs, protobuf-net for the protobuf calls and Newtonsoft.Json for the JSON ones. Start it with
//   dotnet run --project stubs/RestaurantServer -- --urls http://127.0.0.1:PORT
// It is seeded from restaurant.json beside it, or from the file RESTAURANT_DATA names; guest
// bills are written to the folder RESTAURANT_BILLS names (default: bills/ in the working folder).
// With RESTAURANT_SMTP_PORT set it also receives the app's log mail (MailReceiver.cs).
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using MinoNia.Shared.Dto;
using Newtonsoft.Json;
using RestaurantServer;

var dataFile = Environment.GetEnvironmentVariable("RESTAURANT_DATA") is { Length: > 0 } data
    ? data : Path.Combine(AppContext.BaseDirectory, "restaurant.json");
var restaurant = new Restaurant(Seed.Load(dataFile), Environment.GetEnvironmentVariable("RESTAURANT_BILLS") is { Length: > 0 } bills ? bills : "bills");

var builder = WebApplication.CreateBuilder(args);
if (int.TryParse(Environment.GetEnvironmentVariable("RESTAURANT_SMTP_PORT"), out var smtpPort))
    builder.Services.AddHostedService(_ => new MailReceiver(smtpPort,
        Environment.GetEnvironmentVariable("RESTAURANT_MAIL") is { Length: > 0 } mail ? mail : "mail"));
var app = builder.Build();

static string Revision(HttpContext http) => http.Request.Headers["MenuRevision"].ToString();

static async Task<T> ReadProto<T>(HttpRequest request)
{
    using var body = new MemoryStream();
    await request.Body.CopyToAsync(body);
    body.Position = 0;
    return ProtoBuf.Serializer.Deserialize<T>(body);
}

static async Task<T> ReadJson<T>(HttpRequest request) =>
    JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync());

static IResult Proto(object reply)
{
    if (reply == null) return Results.NotFound();
    var body = new MemoryStream();
    ProtoBuf.Serializer.NonGeneric.Serialize(body, reply);
    return Results.Bytes(body.ToArray(), "application/x-protobuf");
}

static IResult Json(object reply) =>
    reply == null ? Results.NotFound() : Results.Text(JsonConvert.SerializeObject(reply), "application/json");

// Session and menu
app.MapGet("/api/op/getTerminalInfo", () => Proto(restaurant.Terminal));
// The PIN is whatever was typed, so it may be empty: "authenticatebypin//{deviceId}".
app.MapGet("/api/op/authenticatebypin/{**pinAndDevice}", (string pinAndDevice) =>
    Proto(restaurant.Authenticate(pinAndDevice.Split('/')[0])));
app.MapGet("/api/op/menu", () => Proto(restaurant.Menu));

// Orders
app.MapGet("/api/op/mainviewdata/{waiterId:guid}", (Guid waiterId) => Proto(restaurant.MainView(waiterId)));
app.MapGet("/api/op/orderproto/{orderId:guid}/{token}", (Guid orderId, string token, HttpContext http) =>
    Proto(restaurant.Load(orderId, token, Revision(http))));
app.MapGet("/api/op/orderbycardnumberproto/{token}/{cardNumber}", (string token, string cardNumber, HttpContext http) =>
    Proto(restaurant.LoadByCard(token, cardNumber, Revision(http))));
app.MapPost("/api/op/saveneworderproto/{pin}/{token}", async (string pin, string token, HttpContext http) =>
    Proto(restaurant.Create(pin, token, await ReadProto<SaveOrderDto>(http.Request), Revision(http))));
app.MapPost("/api/op/saveorderproto/{pin}", async (string pin, HttpRequest request) =>
    Proto(restaurant.Save(pin, await ReadProto<SaveOrderDto>(request))));
app.MapGet("/api/op/deleteorder/{pin}/{orderId:guid}", (string pin, Guid orderId) =>
    restaurant.Delete(pin, orderId) ? Results.Ok() : Results.NotFound());

// Kitchen and serving
app.MapPost("/api/op/cookcourse/{pin}", async (string pin, HttpRequest request) =>
{
    var dto = await ReadJson<CookCourseDto>(request);
    restaurant.Cook(pin, dto.OrderId, dto.Course, null);
    return Results.Ok();
});
app.MapPost("/api/op/cookproduct/{pin}", async (string pin, HttpRequest request) =>
{
    var dto = await ReadJson<CookProductDto>(request);
    restaurant.Cook(pin, dto.OrderId, null, dto.ProductId);
    return Results.Ok();
});
foreach (var (path, serve) in new[] { ("serve", true), ("unserve", false) })
{
    app.MapPost($"/api/op/{path}/{{pin}}", async (string pin, HttpRequest request) =>
    {
        var dto = await ReadJson<ServeProductDto>(request);
        restaurant.Serve(pin, dto.OrderId, new[] { dto.OrderItemId }, serve);
        return Results.Ok();
    });
    app.MapPost($"/api/op/{path}Combo/{{pin}}", async (string pin, HttpRequest request) =>
    {
        var dto = await ReadJson<ServeComboItemDto>(request);
        restaurant.Serve(pin, dto.OrderId, dto.OrderItemsIds, serve);
        return Results.Ok();
    });
}

// Loyalty
app.MapPost("/api/op/checkin", async (HttpRequest request) =>
{
    var dto = await ReadJson<BraratroWaiterCheckinRequest>(request);
    return Json(new BraratroWaiterCheckinResult(restaurant.Checkin(dto.Pin, dto.OrderId, dto.ScannedValue)));
});
app.MapPost("/api/op/getLoyalty", async (HttpRequest request) =>
{
    var dto = await ReadJson<BraratroWaiterUncheckinRequest>(request);
    return Json(restaurant.Loyalty(dto.Pin, dto.OrderId));
});
app.MapPost("/api/op/uncheckin", async (HttpRequest request) =>
{
    var dto = await ReadJson<BraratroWaiterUncheckinRequest>(request);
    return Json(restaurant.Uncheckin(dto.Pin, dto.OrderId) is { } error ? new BraratroWaiterUncheckinResult(error) : new BraratroWaiterUncheckinResult());
});
app.MapPost("/api/external/loyaltyplant/quickresponsecode", async (HttpRequest request) =>
    Json(restaurant.LoyaltyPlant(await ReadJson<LoyaltyPlantRequest>(request))));

// Payment
app.MapGet("/api/op/orderpayproto/{orderId:guid}/{token}", (Guid orderId, string token) => Proto(restaurant.PaymentData(orderId, token)));
app.MapPut("/api/op/orderpayproto/{orderId:guid}", async (HttpRequest request) =>
    Json(new BaseJsonDto { Error = restaurant.SavePayments(await ReadJson<OrderPaymentItemsRequest>(request)) }));
app.MapPost("/api/op/payorder/{pin}", async (string pin, HttpRequest request) =>
    Json(new BaseJsonDto { Error = restaurant.Pay(pin, await ReadJson<OrderPaymentItemsRequest>(request)) }));
app.MapGet("/api/orders/{orderId:guid}/{cardSystem}/paymentlimits", (Guid orderId) => Json(restaurant.Limits(orderId)));

// Push registration
app.MapPost("/api/notifications/register", async (HttpRequest request) =>
{
    var dto = await ReadJson<PushRegistration>(request);
    restaurant.RegisterPush(dto.WaiterId, dto.DeviceToken, true);
    return Results.Text(dto.WaiterId);
});
app.MapPost("/api/notifications/unregister", async (HttpRequest request) =>
{
    var dto = await ReadJson<PushRegistration>(request);
    restaurant.RegisterPush(dto.WaiterId, dto.DeviceToken, false);
    return Results.Ok();
});

// The replacement's own steps, for runs and tests: the kitchen finishing an order's cooking
// lines, the shift opening and closing, a new menu revision, the server version told at login,
// and the push registrations.
app.MapPost("/replacement/kitchen/{orderId:guid}/ready", (Guid orderId) => Results.Text(restaurant.KitchenReady(orderId).ToString()));
app.MapPost("/replacement/shift/{open:bool}", (bool open) => restaurant.ShiftOpen = open);
app.MapPost("/replacement/menu/revision", () => restaurant.BumpMenuRevision());
app.MapPost("/replacement/plugin-version/{version}", (string version) => restaurant.PluginVersion = version);
app.MapGet("/replacement/push", () => Results.Text(JsonConvert.SerializeObject(restaurant.PushTokens), "application/json"));

app.Run();

namespace RestaurantServer
{
    public class PushRegistration
    {
        public string DeviceToken { get; set; }
        public string WaiterId { get; set; }
        public string Platform { get; set; }
    }
}
