/*
 * Serves the web pages and JSON endpoints for managing key fobs: listing, adding, editing and
 * deleting them, reading their access hours, releasing a key remotely and toggling office mode.
 * Every handler except the office-mode toggle first asks HTTPservice.shouldNavigateToHTML whether
 * the caller's IP may be served. If it may not, the handler clears the shared LoginActivity login
 * flag, records the IP, and answers with the login page or a LOGOUT message. The POST handlers
 * then check the request token with HTTPservice.compareTokens, and on success refresh the shared
 * login time before touching LoginActivity._database and ControllerStates.Instance. Form input is
 * read by position rather than by field name, so the client must send fields in the order each
 * handler expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace keydepositor
{
    /// <summary>
    /// The constructor takes one request's context, so each instance and the IP it captures belong
    /// to that request.
    /// </summary>
    public class WebKeysController : WebApiController
    {
        /// <summary>
        /// Remote address of the caller; every IP gate in this class and every assignment to
        /// LoginActivity.webServerClientIp uses it.
        /// </summary>
        IPAddress ipAddress;
        public WebKeysController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// GET on any path under /fobs/ returns a page rather than JSON, and only the IP gate
        /// decides which page; there is no token check here.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/fobs/*")]
        public async Task<bool> NavigateToKeys(WebServer server, HttpListenerContext context)
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // Allowed IP: the shared login flag and timestamp are refreshed before the fob
                // page and its script are served.
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice hTTPservice = new HTTPservice();
                await hTTPservice.navigateTo(this, "fobs.html", "fobs.js");
                return true;
            }
            else
            {
                // Refused IP: the login flag is cleared and the address stored, then the login
                // page and script are served instead.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice hTTPservice = new HTTPservice();
                await hTTPservice.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        [WebApiHandler(HttpVerbs.Post, "/GetFobs")]
        public async Task<bool> GetFobs()
        {
            // This is the two-stage gate shared by the POST handlers: IP first, then token. A
            // token mismatch sends HTTPservice's unauthorised message and leaves the LoginActivity
            // login fields untouched.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // The fob list is serialised to a JSON string and then placed as a string
                    // value inside the response object. The client therefore receives it
                    // double-encoded and must parse data.data a second time; rulesProgrammed is
                    // handled the same way.
                    String data = Newtonsoft.Json.JsonConvert.SerializeObject(LoginActivity._database.DBGetAccessDoorKeyFobs());
                    bool fixFobPos = HTTPservice._customPreferences.PrefFixedFobPosition;
                    bool officeMode = HTTPservice._customPreferences.PrefOfficeMode;
                    // Ten localised rule labels are read through LoginActivity.apcontext. Their
                    // list order follows the resource names rule0String to rule9String.
                    List<String> rulesProgrammed = new List<string>();
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule0String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule1String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule2String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule3String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule4String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule5String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule6String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule7String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule8String));
                    rulesProgrammed.Add(LoginActivity.apcontext.GetString(Resource.String.rule9String));
                    String rulesProgrammedJSON = Newtonsoft.Json.JsonConvert.SerializeObject(rulesProgrammed);
                    // The response nests everything under data. The two preference flags come from
                    // HTTPservice._customPreferences, and the login state and GeneralPurpose value
                    // come from ControllerStates.Instance.
                    await this.JsonResponseAsync(new { data = new { data = data,
                        serviceFile = HTTPservice.checkServiceFile(), privilegedLogin = ControllerStates.Instance.LoginState,
                        fixFobPos = fixFobPos, officeMode = officeMode, rulesProgrammed = rulesProgrammedJSON,
                        internalUsers = ControllerStates.Instance.GeneralPurpose} });
                }
            }
            else
            {
                // Refused IP on a JSON endpoint: the login flag is cleared, the address stored,
                // and the body is just LOGOUT.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT" });
            }     
            // Returns true on every path, including the unauthorised and LOGOUT branches; the
            // outcome is conveyed only in the JSON body.
            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/DeleteFob")]
        public async Task<bool> DeleteFob()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Only the first form value is used, whatever its name. It must parse as a
                    // 64-bit integer or Convert.ToInt64 throws, and an empty form makes ElementAt
                    // throw ArgumentOutOfRangeException.
                    Dictionary<string, object> formData = this.RequestFormDataDictionary();
                    String key = formData.Keys.ElementAt(0);
                    long fobId = Convert.ToInt64((String)formData[key]);
                    // The fob record goes first, then its access-time rows, so no time entries
                    // remain keyed to the deleted ID.
                    LoginActivity._database.DBDelAccessDoorKeyFob(fobId);
                    LoginActivity._database.DBDelFobTimeByFobId(fobId);
                    //DELETE ANY RULES ASSOCIATED
                    List<RACSRules> racsRules = LoginActivity._database.DBGetRules();
                    // Rules refer to a fob through their Location field, and each matching rule is
                    // removed together with its Right2Rule links. For example, deleting fob 7
                    // removes every rule whose Location is 7 and keeps all others. All rules are
                    // fetched once and filtered here in memory.
                    foreach (RACSRules racsRule in racsRules)
                    {
                        if (racsRule.Location == fobId)
                        {
                            LoginActivity._database.DBDelRule(racsRule.ID);
                            LoginActivity._database.DBDelRight2RulebyRule(racsRule.ID);
                        }
                    }
                    //END
                    await this.JsonResponseAsync(new { data = "DELETED" });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT"});
            }          
            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/AddFob")]
        public async Task<bool> AddFob()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Eleven values are read by position: id, name, UID as decimal text, fast
                    // release, access control, access time, audit, internal/external code,
                    // position, permission and owner ID. A form with fewer than eleven fields
                    // throws at ElementAt.
                    Dictionary<string, object> formData = this.RequestFormDataDictionary();
                    String key1 = formData.Keys.ElementAt(0);
                    String key2 = formData.Keys.ElementAt(1);
                    String key3 = formData.Keys.ElementAt(2);
                    String key4 = formData.Keys.ElementAt(3);
                    String key5 = formData.Keys.ElementAt(4);
                    String key6 = formData.Keys.ElementAt(5);
                    String key7 = formData.Keys.ElementAt(6);
                    String key8 = formData.Keys.ElementAt(7);
                    String key9 = formData.Keys.ElementAt(8);
                    String key10 = formData.Keys.ElementAt(9);
                    String key11 = formData.Keys.ElementAt(10);
                    long fobId = Convert.ToInt64((String)formData[key1]);
                    String fobName = (String)formData[key2];
                    String fobUid = (String)formData[key3];
                    // Convert.ToBoolean accepts only "true" or "false" in any letter case; any
                    // other text throws FormatException.
                    bool fastRelease = Convert.ToBoolean((String)formData[key4]);
                    bool accessControl = Convert.ToBoolean((String)formData[key5]);
                    String accessFobTime = (String)formData[key6];
                    // accessTimes always holds exactly the one submitted time string, so the loop
                    // further down adds a single row.
                    List<String> accessTimes = new List<String>();
                    accessTimes.Add(accessFobTime);
                    bool audit = Convert.ToBoolean((String)formData[key7]);
                    String intExt = (String)formData[key8];
                    int intExtId = 0;
                    // Only the code "2" maps to FobIntExt.Temporary; every other value, including
                    // an empty string, leaves 0.
                    if (intExt.Equals("2"))
                    {
                        intExtId = (int)FobIntExt.Temporary;
                    }
                    int logVal = 0;
                    // Fast release is passed to the constructor as the integer 1 or 0.
                    if (fastRelease)
                    {
                        logVal = 1;
                    }
                    String fobPosition = (String)formData[key9];
                    int fobPosLoc = 0;
                    // An empty position keeps 0; otherwise ControllerStates maps the submitted
                    // text to its numeric ID.
                    if (!fobPosition.Equals(""))
                    {
                        fobPosLoc = ControllerStates.Instance.FobHumanId(fobPosition);
                    }
                    String permission = (String)formData[key10];
                    // Convert.ToInt16 limits the owner ID to -32768..32767, and larger values
                    // throw OverflowException even though the result is kept in an int.
                    int ownerId = Convert.ToInt16((String)formData[key11]);
                    // The name check is exact and case sensitive, so "Front" and "front" can
                    // coexist. Any existing fob with the same name, even one with the submitted
                    // ID, yields NAME_EXISTS before anything is written.
                    List<RACSAccessDoorKeyFob> fobsWithSameName = LoginActivity._database.DBGetAccessDoorKeyFobs().Where(n => n.Name.Equals(fobName)).ToList<RACSAccessDoorKeyFob>();

                    if (fobsWithSameName.Count > 0)
                    {
                        await this.JsonResponseAsync(new { data = "NAME_EXISTS" });
                        return true;
                    }

                    long longParsedUid = 0;
                    long parsedUid = 0;
                    // The UID must be decimal text that fits a long. Letters, an empty string or
                    // values above 9223372036854775807 give WRONG_RANGE, and the second Parse
                    // yields the same value TryParse already produced.
                    if (long.TryParse(fobUid, out longParsedUid))
                    {
                        parsedUid = long.Parse(fobUid);
                    }
                    else
                    {
                        await this.JsonResponseAsync(new { data = "WRONG_RANGE"});
                        return true;
                    }

                    // The stored tag is the UID in upper-case hex without padding: "305419896"
                    // becomes "12345678" and "255" becomes "FF". A negative input is formatted as
                    // its 64-bit two's complement, so "-1" becomes "FFFFFFFFFFFFFFFF".
                    String hexUid = parsedUid.ToString("x").ToUpper();
                    RACSAccessDoorKeyFob newFob = new RACSAccessDoorKeyFob(fobId, 0, fobName, hexUid, 0, fobPosLoc, 0, logVal,
                        false, audit, intExtId, permission, ownerId, 0, "", 0);

                    RACSAccessDoorKeyFob fobWithSameTag = LoginActivity._database.DBFindKeyFob(hexUid);

                    // A tag already held by a fob with a different ID blocks the write and returns
                    // EXISTS with that fob's name. A tag that is missing, or held by the same ID,
                    // lets the add proceed.
                    if (fobWithSameTag == null || (fobWithSameTag.ID == newFob.ID))
                    {
                        //addFob
                        LoginActivity._database.DBAddAccessDoorKeyFob(newFob);

                        // With access control on, old time rows are cleared before the new one is
                        // added, so the fob ends with only the submitted entry. With it off, all
                        // its time rows are cleared. UpdateFobTime is set in both cases.
                        if (accessControl)
                        {
                            //DELETE ANY PADDING RECORD
                            LoginActivity._database.DBDelFobTimeByFobId(fobId);
                            //END DELETE
                            foreach (String at in accessTimes)
                            {
                                LoginActivity._database.DBAddFobTime(fobId, at);
                            }
                        }
                        else
                        {
                            LoginActivity._database.DBDelFobTimeByFobId(fobId);
                        }

                        //update checker activity using the callback mechanism
                        ControllerStates.Instance.UpdateFobTime = true;
                        //END checker activity

                        await this.JsonResponseAsync(new { data = "ADDED" });
                    }
                    else
                    {
                        await this.JsonResponseAsync(new { data = "EXISTS", name = fobWithSameTag.Name });
                    }
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT" });
            }
            return true;
        }
        [WebApiHandler(HttpVerbs.Post, "/EditFob")]
        public async Task<bool> EditFob()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Reads the same eleven positional fields as AddFob; the first is also kept as
                    // text, but only its parsed value is used afterwards.
                    Dictionary<string, object> formData = this.RequestFormDataDictionary();
                    String key1 = formData.Keys.ElementAt(0);
                    String key2 = formData.Keys.ElementAt(1);
                    String key3 = formData.Keys.ElementAt(2);
                    String key4 = formData.Keys.ElementAt(3);
                    String key5 = formData.Keys.ElementAt(4);
                    String key6 = formData.Keys.ElementAt(5);
                    String key7 = formData.Keys.ElementAt(6);
                    String key8 = formData.Keys.ElementAt(7);
                    String key9 = formData.Keys.ElementAt(8);
                    String key10 = formData.Keys.ElementAt(9);
                    String key11 = formData.Keys.ElementAt(10);
                    String fobId = (String)formData[key1];
                    long fobID = Convert.ToInt64(fobId);
                    String fobName = (String)formData[key2];
                    String fobUid = (String)formData[key3];
                    bool fastRelease = Convert.ToBoolean((String)formData[key4]);
                    bool accessControl = Convert.ToBoolean((String)formData[key5]);
                    String accessFobTime = (String)formData[key6];
                    List<String> accessTimes = new List<String>();
                    accessTimes.Add(accessFobTime);
                    bool audit = Convert.ToBoolean((String)formData[key7]);
                    String intExt = (String)formData[key8];
                    int intExtId = 0;
                    if (intExt.Equals("2"))
                    {
                        intExtId = (int)FobIntExt.Temporary;
                    }
                    int logVal = 0;
                    if (fastRelease)
                    {
                        logVal = 1;
                    }
                    String fobPosition = (String)formData[key9];
                    int fobPosLoc = 0;

                    if (!fobPosition.Equals(""))
                    {
                        fobPosLoc = ControllerStates.Instance.FobHumanId(fobPosition);
                    }
                    String permission = (String)formData[key10];
                    int ownerId = Convert.ToInt16((String)formData[key11]);

                    // Unlike AddFob, the fob being edited is excluded, so saving an unchanged name
                    // succeeds while a name held by any other ID yields NAME_EXISTS.
                    List<RACSAccessDoorKeyFob> fobsWithSameName = LoginActivity._database.DBGetAccessDoorKeyFobs().Where(n => n.Name.Equals(fobName) && !(n.ID == fobID)).ToList<RACSAccessDoorKeyFob>();
                    if (fobsWithSameName.Count > 0)
                    {
                        await this.JsonResponseAsync(new { data = "NAME_EXISTS" });
                        return true;
                    }
                    long longParsedUid = 0;
                    long parsedUid = 0;

                    if (long.TryParse(fobUid, out longParsedUid))
                    {
                        parsedUid = long.Parse(fobUid);
                    }
                    else
                    {
                        await this.JsonResponseAsync(new { data = "WRONG_RANGE" });
                        return true;
                    }

                    String hexUid = parsedUid.ToString("x").ToUpper();
                    RACSAccessDoorKeyFob newFob = new RACSAccessDoorKeyFob(fobID, 0, fobName, hexUid, 0, fobPosLoc, 0, logVal,
                        false, audit, intExtId, permission, ownerId, 0, "", 0);

                    //In case of an externalFob there is a new ID and unique ID field
                    //the ID needs to be linked to the previous one so that authentication can work
                    RACSAccessDoorKeyFob tempFob = LoginActivity._database.DBGetAccessDoorKeyFob(fobID);
                    // ExternalAuth is not part of the form, so it is copied from the stored
                    // record. When no record exists for this ID, the new object keeps whatever the
                    // constructor set.
                    if (tempFob != null)
                    {
                        newFob.ExternalAuth = tempFob.ExternalAuth;
                    }

                    RACSAccessDoorKeyFob fobWithSameTag = LoginActivity._database.DBFindKeyFob(hexUid);

                    // Same tag rule as AddFob: the tag may stay on this fob but cannot be taken
                    // from another one.
                    if (fobWithSameTag == null || (fobWithSameTag.ID == newFob.ID))
                    {
                        // Writes through DBEditAccessDoorKeyFob instead of the add call; the time
                        // rows are then rebuilt exactly as in AddFob.
                        LoginActivity._database.DBEditAccessDoorKeyFob(newFob);

                        if (accessControl)
                        {
                            //DELETE ANY PADDING RECORD
                            LoginActivity._database.DBDelFobTimeByFobId(fobID);
                            //END DELETE
                            foreach (String at in accessTimes)
                            {
                                LoginActivity._database.DBAddFobTime(fobID, at);
                            }
                        }
                        else
                        {
                            LoginActivity._database.DBDelFobTimeByFobId(fobID);
                        }

                        //update checker activity using the callback mechanism
                        ControllerStates.Instance.UpdateFobTime = true;
                        //END checker activity

                        await this.JsonResponseAsync(new { data = "EDITED" });
                    }
                    else
                    {
                        await this.JsonResponseAsync(new { data = "EXISTS", name = fobWithSameTag.Name });
                    }
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT" });
            }
            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/GetFobHours")]
        public async Task<bool> GetFobHours()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Two positional fields are read: fob ID and owner ID, the latter limited to
                    // the Int16 range.
                    Dictionary<string, object> formData = this.RequestFormDataDictionary();
                    String key1 = formData.Keys.ElementAt(0);
                    String key2 = formData.Keys.ElementAt(1);
                    long fobId = Convert.ToInt64((String)formData[key1]);
                    int ownerId = Convert.ToInt16((String)formData[key2]);
                    List<String> fobHours = new List<String>();
                    // Opens its own RACSDataBase on LoginActivity.apcontext instead of
                    // LoginActivity._database. A null result leaves fobHours empty rather than
                    // failing.
                    RACSDataBase dataBase = new RACSDataBase(LoginActivity.apcontext);
                    List<String> data = dataBase.DBGetFobTimeByFobId(fobId);
                    if (data != null)
                    {
                        foreach (String d in data)
                        {
                            fobHours.Add(d);
                        }
                    }

                    // selectedId becomes the first entry of the unused-ID list equal to the
                    // owner's display ID. If nothing matches it stays "", so owner_id is empty;
                    // with list [x, y] and display ID y, owner_id is y.
                    List<string> fobIds = ControllerStates.Instance.UnUsedFobIdsList(ownerId);
                    string selectedId = "";

                    String human_id = ControllerStates.Instance.FobHumanId(ownerId);
                    for (int i = 0; i < fobIds.Count; i++)
                    {
                        if (fobIds[i].Equals(human_id))
                        {
                            selectedId = fobIds[i];
                            break;
                        }
                    }

                    // The ID list is JSON-encoded into a string field, while the hours go out as a
                    // plain array.
                    String fobIdsJSON = Newtonsoft.Json.JsonConvert.SerializeObject(fobIds);
                    await this.JsonResponseAsync(new { data = fobHours, owner_id = selectedId, fobIdsJSON = fobIdsJSON });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT" });
            }
            return true;
        }

        //RELEASE KEY
        [WebApiHandler(HttpVerbs.Post, "/RemoteReleaseKey")]
        public async Task<bool> RemoteReleaseKey()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // The first form value is the key index; Convert.ToInt32 throws on non-numeric
                    // text.
                    Dictionary<string, object> formData = this.RequestFormDataDictionary();
                    String key1 = formData.Keys.ElementAt(0);
                    int index = Convert.ToInt32((String)formData[key1]);
                    List<int> ids = new List<int>();
                    ids.Add(index);
                    // Only the first entry of the returned list is sent back, as error, and an
                    // empty list would throw ArgumentOutOfRangeException. The reply always says
                    // RELEASED, so only error tells the client how the release went.
                    List<int> sendKeyRes = ControllerStates.Instance.RemoteReleaseKey(ids);
                    await this.JsonResponseAsync(new { data = "RELEASED", error = sendKeyRes[0] });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT" });
            }
            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/GetKeyFobNewID")]
        public async Task<bool> GetKeyFobNewID()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Suggests the next ID as the current maximum plus one; a maximum of 41 yields
                    // 42. Nothing is written here, so the value is only a proposal until AddFob
                    // stores it.
                    long max = LoginActivity._database.DBGetAccessDoorKeyFobMaxId();
                    max++;
                    // Uses the parameterless UnUsedFobIdsList, unlike the owner-specific call in
                    // GetFobHours.
                    String newFobIdsJSON = Newtonsoft.Json.JsonConvert.SerializeObject(ControllerStates.Instance.UnUsedFobIdsList());
                    await this.JsonResponseAsync(new { max = max, newFobIdsSerialized = newFobIdsJSON });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { data = "LOGOUT" });
            }
            return true;
        }


        /// <summary>
        /// Hands the whole request and the caller's IP to HTTPservice.toggleOfficeMode, which
        /// writes the response; this method runs no gate of its own.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeFobs")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice hTTPservice = new HTTPservice();
            await hTTPservice.toggleOfficeMode(this, ipAddress);
            return true;
        }

        /// <summary>
        /// NoCache marks every response from this controller as non-cacheable, so browsers fetch
        /// fob data again instead of reusing an earlier list.
        /// </summary>
        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }

    }

}
