/*
 * Drives the app's web panel and REST API over HTTP against one running instance. The WebPanel
 * fixture prepares a new data folder, writes the web port into the preferences file, starts the
 * app and waits until a page answers. xUnit builds the fixture once for the test class and hands
 * it to every WebTests instance, so all tests share one app, one data store and one HttpClient.
 * Panel calls send fields by position and carry the token scraped from the last page fetched. REST
 * calls use their own login under "api/". Many tests delete what they add so that later tests find
 * the stores as they expect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace keydepositor.Tests
{
    /// <summary>The app started on a fresh data folder with its web server on a free loopback port.</summary>
    public sealed class WebPanel
    {
        /// <summary>
        /// One client for every request. Its base address lets tests pass relative paths, and a
        /// panel login made through it carries over to later calls, as the login test shows.
        /// </summary>
        public readonly HttpClient Http;
        /// <summary>
        /// Null until the first page is read. After that it is never null, because a failed match
        /// yields "", not null.
        /// </summary>
        public string Token;

        public WebPanel()
        {
            // A new GUID-named folder means the app starts without stored data from earlier runs.
            var data = Path.Combine(Path.GetTempPath(), "kd-test-" + Guid.NewGuid().ToString("N"));
            // Port 0 makes the OS choose a free port. The listener is stopped again so the app can
            // bind the same number.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
            // The preferences file is written before the app starts, so its web server comes up on
            // the chosen port.
            new XElement("map", new XElement("string", new XAttribute("name", "PrefwwwPort"), port))
                .Save(Path.Combine(data, "shared_prefs", "pl.dratara.keydepositor_preferences.xml"));
            Device.Start(data);
            Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };
            // Polls at most 50 times with 100 ms pauses. It stops as soon as a page has been read
            // and has set Token.
            for (int i = 0; i < 50 && Token == null; i++)
            {
                try { Page(""); }
                catch (HttpRequestException) { Thread.Sleep(100); }
            }
        }

        /// <summary>A page; its script carries the token the POSTs need.</summary>
        public string Page(string path)
        {
            // Every page read overwrites Token, so the token used by Post always comes from the
            // most recent page.
            string html = Http.GetStringAsync(path).Result;
            // Takes the quoted value assigned to csrfToken in the inline script. Without a match
            // Groups[1].Value is "".
            Token = Regex.Match(html, "csrfToken = '([^']*)'").Groups[1].Value;
            return html;
        }

        /// <summary>
        /// Fields are named by position. For example, Send("LogIn", t, "admin", "pw") posts
        /// f0=admin&amp;f1=pw. A null token leaves out the header, which lets a test check that the
        /// request is refused.
        /// </summary>
        public HttpResponseMessage Send(string path, string token, params string[] fields)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path)
            {
                Content = new FormUrlEncodedContent(fields.Select((f, i) => new KeyValuePair<string, string>("f" + i, f)))
            };
            if (token != null)
                request.Headers.Add("X-CSRF-TOKEN", token);
            return Http.SendAsync(request).Result;
        }

        /// <summary>
        /// Sends with the current Token and parses the reply body as one JSON object.
        /// </summary>
        public JObject Post(string path, params string[] fields) => JObject.Parse(Send(path, Token, fields).Content.ReadAsStringAsync().Result);

        public JObject LogIn(string password = "admin")
        {
            // Reads the login page first so the token is fresh before posting the user name and
            // password.
            Page("");
            return Post("LogIn", "admin", password);
        }
    }

    public class WebTests : IClassFixture<WebPanel>
    {
        readonly WebPanel web;

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with a new panel login on
        /// the shared client.
        /// </summary>
        public WebTests(WebPanel web)
        {
            this.web = web;
            web.LogIn();
        }

        /// <summary>
        /// Several replies hold their lists as a JSON string inside the JSON, so the token is cast
        /// to string and parsed again.
        /// </summary>
        static JArray List(JToken json) => JArray.Parse((string)json);

        [Fact]
        public void TheLoginPageAndAListPageAreServedWithTheirScriptInlined()
        {
            // Each tuple gives the page path, the script file expected on disk and a function
            // header expected inline.
            foreach (var (path, script, call) in new[] { ("fobs/", "fobs.js", "function post(url, data, done)"), ("", "login.js", "function logIn()") })
            {
                string html = web.Page(path);
                // The script exists on disk, yet the page has no script tag pointing at it while
                // still containing its code, so its code was inlined.
                Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "www", "150", script)));
                Assert.Contains(call, html);
                Assert.DoesNotContain("<script src=\"" + script, html);
                Assert.NotEqual("", web.Token);
            }
        }

        [Fact]
        public void TheLoginNeedsTheTokenAndThePassword()
        {
            web.Page("");
            // Without the token header the login answers 500, and GetFobs still reports LOGOUT.
            Assert.Equal(HttpStatusCode.InternalServerError, web.Send("LogIn", null, "admin", "admin").StatusCode);
            Assert.Equal("LOGOUT", (string)web.Post("GetFobs")["data"]);
            Assert.Equal("wrong", (string)web.LogIn("nimda")["type"]);
            Assert.Equal("LOGOUT", (string)web.Post("GetFobs")["data"]);
            Assert.Equal("Logged In", (string)web.LogIn()["text"]);
            Assert.Contains("/GetFobs", web.Page("fobs/"));
            // After a good login the list is the JSON string "[]", because the fixture's data
            // folder starts empty.
            Assert.Equal("[]", (string)web.Post("GetFobs")["data"]["data"]);
        }

        [Fact]
        public void KeysAreAddedListedAndDeleted()
        {
            // Fields go by position: ID, name, value, then flags and numbers. The value 255 is
            // posted in decimal and listed as "FF".
            Assert.Equal("ADDED", (string)web.Post("AddFob", "7", "Garage", "255", "false", "false", "", "false", "0", "0", "", "0")["data"]);
            // Same name with a new ID and value is refused, so names must be unique.
            Assert.Equal("NAME_EXISTS", (string)web.Post("AddFob", "8", "Garage", "256", "false", "false", "", "false", "0", "0", "", "0")["data"]);
            // Single also proves the refused add stored nothing.
            var fob = List(web.Post("GetFobs")["data"]["data"]).Single();
            Assert.Equal("Garage", (string)fob["Name"]);
            Assert.Equal("FF", (string)fob["FobValue"]);
            Assert.Equal("DELETED", (string)web.Post("DeleteFob", "7")["data"]);
            Assert.Empty(List(web.Post("GetFobs")["data"]["data"]));
        }

        [Fact]
        public void SchedulesAndRightsAreAddedAndListed()
        {
            string range = "[{\"ID\":5,\"ScheduleID\":3,\"Day1\":true,\"Day2\":false,\"Day3\":false,\"Day4\":false,\"Day5\":false,\"Day6\":false,\"Day7\":false,\"Time1\":\"08:00\",\"Time2\":\"16:00\"}]";
            // Reply keys differ by endpoint ("result", "errorMessageText", "Result", "data"). Each
            // assert reads the key its endpoint uses.
            Assert.Equal("ADDED", (string)web.Post("AddSchedule", "3", "Mornings", "false", range)["result"]);
            var schedule = web.Post("GetSchedules").ToString();
            Assert.Contains("Mornings", schedule);
            Assert.Contains("16:00", schedule);

            Assert.Equal("ADDED", (string)web.Post("AddRight", "4", "Cleaners", "[]", "3", "true", "false", "true", "false", "false")["errorMessageText"]);
            Assert.Contains("Cleaners", web.Post("GetRights").ToString());
            Assert.Equal("DELETED", (string)web.Post("DeleteRight", "4")["errorMessageText"]);
            Assert.Equal("REMOVED", (string)web.Post("DeleteSchedule", "3")["result"]);
            Assert.DoesNotContain("Mornings", web.Post("GetSchedules").ToString());
        }

        [Fact]
        public void CardsAndPinsAreAddedOnceAndDeleted()
        {
            // Card values are posted in decimal and listed in hex (255 becomes "FF").
            Assert.Equal("ADDED", (string)web.Post("AddCard", "1", "Card A", "255")["Result"]);
            // A second card with the same value is refused even under a new ID and name.
            Assert.Equal("EXISTS", (string)web.Post("AddCard", "3", "Card C", "255")["Result"]);
            // A PIN named like an existing card is refused, so cards and PINs share one name
            // space.
            Assert.Equal("EXISTS", (string)web.Post("AddPin", "2", "Card A", "1234", "false")["Result"]);
            Assert.Equal("ADDED", (string)web.Post("AddPin", "2", "Pin B", "1234", "false")["Result"]);
            // A non-numeric card value gives WRONG_RANGE instead of EXISTS.
            Assert.Equal("WRONG_RANGE", (string)web.Post("AddCard", "3", "Card C", "x")["Result"]);
            var factors = List(web.Post("GetFactors")["Result"]["Factors"]);
            // The PIN value is listed exactly as posted, after the card, in the order they were
            // added.
            Assert.Equal(new[] { "FF", "1234" }, factors.Select(f => (string)f["Value"]));
            Assert.Equal("DELETED", (string)web.Post("DeleteFactor", "1")["Result"]);
            Assert.Equal("DELETED", (string)web.Post("DeleteFactor", "2")["Result"]);
        }

        [Fact]
        public void UsersAreAddedWithTheirCredentialEditedAndDeleted()
        {
            // The ID comes from the server so it cannot clash with users made by other tests.
            long id = (long)web.Post("GetUserNewID")["Result"];
            Assert.Equal("ADDED", (string)web.Post("AddUser", id.ToString(), "Anna", "anna@example.org", "true", "[]")["Result"]);
            // A new ID with an existing name is refused.
            Assert.Equal("EXISTS", (string)web.Post("AddUser", (id + 1).ToString(), "Anna", "", "false", "[]")["Result"]);
            Assert.Equal("EDITED", (string)web.Post("EditUser", id.ToString(), "Anna B", "anna@example.org", "false", "[]")["Result"]);
            var user = List(web.Post("GetUsers")["Result"]).Single(u => (long)u["ID"] == id);
            Assert.Equal("Anna B", (string)user["Name"]);
            Assert.False((bool)user["Master"]);
            // After the edit the user's single credential entry reads as the new name.
            Assert.Equal("Anna B", (string)user["Credentials"].Single());
            Assert.Equal("DELETED", (string)web.Post("DeleteUser", id.ToString())["Result"]);
            Assert.DoesNotContain(List(web.Post("GetUsers")["Result"]), u => (long)u["ID"] == id);
        }

        [Fact]
        public void ReservationsAreAddedAndListed()
        {
            web.Post("AddFob", "9", "Van", "4660", "false", "false", "", "false", "0", "0", "", "0");
            // Tomorrow's date keeps the reservation in the future, and both ends fall on the same
            // day.
            string from = DateTime.Now.AddDays(1).ToString("yyyy.MM.dd 08:00"), to = DateTime.Now.AddDays(1).ToString("yyyy.MM.dd 10:00");
            web.Post("AddReservation", "1", "9", "0", from, to, "false");
            // Only the date part is compared, and dots become dashes on both sides, so either
            // separator in the listing matches.
            Assert.Contains(from.Substring(0, 10).Replace('.', '-'), web.Post("GetReservations").ToString().Replace('.', '-'));
            // A range around another one collides; the edited reservation does not collide with itself.
            string before = from.Replace("08:00", "07:00"), after = to.Replace("10:00", "11:00");
            Assert.Equal("EXISTS", (string)web.Post("AddReservation", "2", "9", "0", before, after, "false")["operation"]);
            Assert.Equal("EDITED", (string)web.Post("EditReservation", "1", "9", "5", from, to, "false")["operation"]);
            // The reservation is removed before the key it refers to.
            web.Post("DeleteReservation", "1");
            web.Post("DeleteFob", "9");
        }

        [Fact]
        public void EventsAreListedAndExportedAsPdfAndSpreadsheet()
        {
            // The event is written straight into the event store, with "door" as the text the
            // later checks look for.
            RACSEventDataBase.Instance.EDBAddEvent(1, ControllerStates.Instance.DTString(DateTime.Now), "", 0, "door", 0);
            string today = DateTime.Now.ToString("yyyy.MM.dd");
            Assert.Contains("door", web.Post("GetEvents", today, today).ToString());

            // A first field of "1" yields a PDF and "2" a spreadsheet. The file arrives base64 in
            // "Data".
            var pdf = web.Post("ExportEventsReport", "1", "99", "[]", today, today);
            Assert.Equal("EXPORT_SUCCESS", (string)pdf["Text"]);
            // A PDF file begins with the ASCII bytes "%PDF".
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String((string)pdf["Data"])));

            var xlsx = web.Post("ExportEventsReport", "2", "99", "[]", today, today);
            Assert.EndsWith(".xlsx", (string)xlsx["Name"]);
            // The decoded bytes are opened read-only as a workbook, and its single sheet must hold
            // the event text.
            using (var document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(new MemoryStream(Convert.FromBase64String((string)xlsx["Data"])), false))
                Assert.Contains("door", document.WorkbookPart.WorksheetParts.Single().Worksheet.InnerText);
        }

        [Fact]
        public void ASettingIsChangedFromThePanel()
        {
            Assert.Equal("UPDATED", (string)web.Post("UpdateConfiguration", "PrefOwner", "Depot 7")["CONFIGURATIONS"]);
            Assert.Contains("Depot 7", web.Post("GetConfigurations").ToString());
            // A password is set from the panel but never sent back to it.
            Assert.Equal("UPDATED", (string)web.Post("UpdateConfiguration", "PrefEmailPass", "mail secret")["CONFIGURATIONS"]);
            // The password setting is accepted, but the configuration listing must not contain its
            // value.
            Assert.DoesNotContain("mail secret", web.Post("GetConfigurations").ToString());
        }

        [Fact]
        public void TheRestApiLogsInAndReadsAndWritesUsers()
        {
            // The panel login from the constructor does not count here, so the REST API keeps its
            // own login state.
            Assert.Equal("LOGOUT", (string)JObject.Parse(web.Http.GetStringAsync("api/users/").Result)["Content"]);
            // The password is the last path segment. A wrong one gives ERROR.
            Assert.Equal("ERROR", (string)JObject.Parse(web.Http.GetStringAsync("api/login/wrong").Result)["result"]);
            Assert.Equal("LOGIN", (string)JObject.Parse(web.Http.GetStringAsync("api/login/admin").Result)["result"]);
            // The body is the URL-escaped JSON array sent as form content. "Accepted" counts the
            // entries stored.
            var post = web.Http.PostAsync("api/users/", new StringContent(Uri.EscapeDataString(
                "[{\"ID\":40,\"Name\":\"Rest user\",\"FastGet\":false,\"BoxId\":-1,\"FobLimit\":0,\"Type\":0,\"Mail\":\"\"}]"),
                System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
            Assert.Equal(1, (int)JObject.Parse(post)["Accepted"]);
            Assert.Contains("Rest user", web.Http.GetStringAsync("api/users/").Result);
        }

        [Fact]
        public void ABoxNoModuleHasIsRefusedAndTheBoxReportKeepsItsNames()
        {
            // The start's boxes of a four-module personal deposit.
            keydepositor.Controller.BoxControllerStates.Instance.LoadBoxes(4, LoginActivity._database);
            // Box IDs start at 0, so editing box 2 names the third of the four entries.
            Assert.Equal("EDITED", (string)web.Post("EditBox", "2", "C", "0")["Result"]);
            string report = (string)web.Post("GetBoxesInReport")["Content"]["Item1"];
            Assert.Equal(new[] { "", "", "C", "" }, List(report).Select(b => (string)b["BoxName"]));

            // With four boxes the IDs run from 0 to 3, so adding ID 4 is out of range.
            Assert.Equal("WRONG_RANGE", (string)web.Post("AddBox", "4", "E", "0")["Result"]);
            Assert.Equal("DELETED", (string)web.Post("DeleteBox", "3")["Result"]);
            // Deleting box 3 leaves the report exactly as it was, names included.
            Assert.Equal(report, (string)web.Post("GetBoxesInReport")["Content"]["Item1"]);
        }

        /// <summary>A REST call: GET, or POST with the JSON as the body's one form key.</summary>
        string Rest(string path, string json = null) => json == null ? web.Http.GetStringAsync("api/" + path).Result
            : web.Http.PostAsync("api/" + path, new StringContent(Uri.EscapeDataString(json), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;

        /// <summary>
        /// For example, Fob(60, "3E8") gives {"ID":60,"Name":"Key
        /// 60","FobValue":"3E8","Comment":"","TimeValue":""}.
        /// </summary>
        static string Fob(long id, string value) => "{\"ID\":" + id + ",\"Name\":\"Key " + id + "\",\"FobValue\":\"" + value + "\",\"Comment\":\"\",\"TimeValue\":\"\"}";

        [Fact]
        public void TheRestApiListsTheKeysWithItsOwnLoginAlone()
        {
            // Logging the panel out first leaves only the REST login in effect for the calls
            // below.
            web.Http.GetStringAsync("logout/").Wait();
            Rest("login/admin");
            Rest("fobs/", "[" + Fob(60, "3E8") + "]");
            Assert.Contains(JArray.Parse(Rest("fobs/")), f => (string)f["Name"] == "Key 60");
            Assert.DoesNotContain("LOGOUT", Rest("users/"));
            // Each command entry names the kind of record in Argument1 and its ID in Argument2.
            Rest("command/delete", "[{\"Argument1\":\"fob\",\"Argument2\":\"60\"}]");
            Rest("logout/");
        }

        [Fact]
        public void ARuleWrittenThroughTheRestApiKeepsItsRights()
        {
            Rest("login/admin");
            Rest("rules/", "[{\"ID\":50,\"Name\":\"Van rule\",\"Positive\":true,\"Schedule\":0,\"Location\":1,\"Rights\":[7],\"All\":false}]");
            // The rule read back must carry exactly the rights list it was written with.
            Assert.Equal(new[] { 7L }, JArray.Parse(Rest("rules/")).Single(r => (long)r["ID"] == 50)["Rights"].Select(r => (long)r));
            Rest("command/delete", "[{\"Argument1\":\"rule\",\"Argument2\":\"50\"}]");
            Rest("logout/");
        }

        [Fact]
        public void ASettingIsWrittenThroughTheRestApi()
        {
            Rest("login/admin");
            Assert.Equal(1, (int)JObject.Parse(Rest("config/", "[{\"Argument1\":\"PrefOwner\",\"Argument2\":\"Depot 9\"}]"))["Accepted"]);
            // Checks the preferences file on disk, so the REST write must have been saved there.
            // The angle brackets match the element's text alone.
            Assert.Contains(">Depot 9<", File.ReadAllText(Path.Combine(Android.Runtime.AndroidHost.DataFolder, "shared_prefs", "pl.dratara.keydepositor_preferences.xml")));
            Rest("logout/");
        }

        [Fact]
        public void AKeyInItsSlotIsReleasedThroughTheRestApi()
        {
            // Simulated devices on the bus let the test put keys into slots and take them out.
            var devices = Device.Bus();
            Rest("login/admin");
            Rest("fobs/", "[" + Fob(61, "3E9") + "," + Fob(62, "3EA") + "]");
            Assert.True(devices.PutFob(101, "3E9"));
            // Waits until slot 101 reports the key's value followed by "/A" before asking for a
            // release.
            Device.WaitFor(() => ControllerStates.Instance._slots.Single(s => s.HumanId == 101).CDI.EndsWith("3E9/A"));
            // Releasing the key that sits in its slot returns E00.
            Assert.Equal("E00", (string)JObject.Parse(Rest("command/releasekey", "[{\"Argument1\":\"61\"}]"))["Result"]);
            // Only an open slot lets its key go.
            Device.WaitFor(() => devices.TakeFob(101));
            // Once the key is taken out, releasing the other key returns E01, and a request that
            // names both keys returns E01 as well.
            Assert.Equal("E01", (string)JObject.Parse(Rest("command/releasekey", "[{\"Argument1\":\"62\"}]"))["Result"]);
            Assert.Equal("E01", (string)JObject.Parse(Rest("command/releasekey", "[{\"Argument1\":\"61\"},{\"Argument1\":\"62\"}]"))["Result"]);
            Rest("command/delete", "[{\"Argument1\":\"fob\",\"Argument2\":\"61\"},{\"Argument1\":\"fob\",\"Argument2\":\"62\"}]");
            Rest("logout/");
        }

        [Fact]
        public void TheWebOfficeModeToggleOpensAndClosesTheCabinetAndLogsIt()
        {
            var devices = Device.Bus();
            // Events are counted first so only those logged by the toggles are compared.
            int before = RACSEventDataBase.Instance.EDBGetAllEvents(false).Count;
            Assert.True((bool)web.Post("ToggleOfficeModeStart")["Text"]);
            // The toggle answers true when switching on and false when switching off. Each time
            // the test waits for module 900's door lock output to change state.
            Device.WaitFor(() => devices.Value(900, Const485.MCX_doorlock) == "NO:AL");
            Assert.False((bool)web.Post("ToggleOfficeModeStart")["Text"]);
            Device.WaitFor(() => devices.Value(900, Const485.MCX_doorlock) == "NO:");
            Assert.Equal(new[] { 123, 124 }, RACSEventDataBase.Instance.EDBGetAllEvents(false).Skip(before).Select(e => e.Type));
        }
    }
}
