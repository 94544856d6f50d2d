/*
 * Serves the factor-management page and the JSON endpoints behind it on the EmbedIO web server:
 * listing factors, adding cards and PINs, editing, deleting and proposing a new factor ID. Each
 * factor handler first asks HTTPservice.shouldNavigateToHTML about the caller's IP. If that fails,
 * it sets LoginActivity.webServerLogin to false, stores the IP in LoginActivity.webServerClientIp
 * and answers LOGOUT, or for the GET route serves the login page. POST handlers then need
 * HTTPservice.compareTokens to pass, else HTTPservice.setUnauthMessage writes the reply. On
 * success they refresh the static login time and flag before reading or writing
 * LoginActivity._database.
 */
using System.Net;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using Unosquare.Labs.EmbedIO.Constants;
using Newtonsoft.Json;
using System.Linq;
using System;
using System.Collections.Generic;
using keydepositor.Controller;

namespace keydepositor
{
    public class WebFactorsController : WebApiController
    {
        /// <summary>
        /// Caller address, taken once from the request's remote endpoint when the controller is
        /// built; every IP check and logout record in this class uses it.
        /// </summary>
        IPAddress ipAddress;

        public WebFactorsController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;

        }

        /// <summary>
        /// The wildcard route answers any path under /factors/ with either the factors page or the
        /// login page; both branches return true, so the request counts as handled either way.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/factors/*")]
        public async Task<bool> NavigateToFactors(WebServer server, HttpListenerContext context)
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // A passing check renews the shared login timestamp, the same refresh the POST
                // handlers do after their token check.
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice service = new HTTPservice();

                await service.navigateTo(this, "factors.html", "factors.js");
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                // The failing branch marks the web session logged out and keeps this caller's IP
                // in shared static state before the login page is sent.
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice service = new HTTPservice();

                await service.navigateTo(this, "login.html", "login.js");

                return true;
            }
        }

        #region Factors
        [WebApiHandler(HttpVerbs.Post, "/GetFactors")]
        public async Task<bool> GetFactors()
        {

            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(this))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    var factors = LoginActivity._database.DBGetFactorsNoDel();
                    var _factors = new List<RACSFactor>();
                    var credentials = LoginActivity._database.DBGetCredentialsNoDel();
                    var credentialNames = new List<string>();
                    // instantCheck is reset at the end of every pass, so it only ever marks the
                    // current factor. With PersonalDeposit on, RCC512mode INSTANT and InstantId 5,
                    // factor 5 is dropped and the others are kept; in any other mode nothing is
                    // dropped.
                    bool instantCheck = false;
                    foreach (var factor in factors)
                    {
                        if (ControllerStates.Instance.PersonalDeposit && BoxControllerStates.Instance.RCC512mode == (int)RCC512modes.INSTANT && factor.ID == BoxControllerStates.Instance.InstantId)
                        {
                            instantCheck = true;
                        }

                        if (!instantCheck)
                        {
                            _factors.Add(factor);
                        }

                        instantCheck = false;

                    }
                    // Runs over the filtered list, not the raw one, so the names stay aligned with
                    // what is actually sent.
                    foreach (var factor in _factors)
                    {
                        // Linear search per factor; a factor with no matching credential gets an
                        // empty string, so the two lists always have equal length.
                        var credential = credentials.FirstOrDefault(c => c.ID == factor.CredentialID);
                        if (credential != null)
                        {
                            credentialNames.Add(credential.Name);
                        }
                        else
                        {
                            credentialNames.Add("");
                        }
                    }

                    // Both lists are serialized to JSON text here and then placed as strings
                    // inside FactorsToken, together with the service-file check, login state,
                    // office mode, PersonalDeposit and RCC512mode.
                    var jsonFactors = JsonConvert.SerializeObject(_factors);
                    var jsonNames = JsonConvert.SerializeObject(credentialNames);
                    bool officeMode = HTTPservice._customPreferences.PrefOfficeMode;
                    await this.JsonResponseAsync(new Response<FactorsToken>(new FactorsToken(jsonFactors, jsonNames,
                                    HTTPservice.checkServiceFile(), ControllerStates.Instance.LoginState, officeMode,
                                    ControllerStates.Instance.PersonalDeposit, HTTPservice._customPreferences.RCC512mode)));
                }
                else
                {
                    await HTTPservice.setUnauthMessage(this);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new Response<string>("LOGOUT"));
            }

            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/AddCard")]
        public async Task<bool> AddCard()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(this))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    var data = this.RequestFormDataDictionary();
                    var key1 = data.Keys.ElementAt(0);
                    var key2 = data.Keys.ElementAt(1);
                    var key3 = data.Keys.ElementAt(2);

                    var factorID = Convert.ToInt64((string)data[key1]);
                    var factorName = (string)data[key2];
                    var _factorValue = (string)data[key3];
                    long value = 0;
                    long outValue = 0;

                    // A value that is not an integer, or is outside the long range, such as
                    // "9223372036854775808", gets WRONG_RANGE and nothing is stored.
                    if (long.TryParse(_factorValue, out value))
                    {
                        outValue = long.Parse(_factorValue);
                    }
                    else
                    {
                        await this.JsonResponseAsync(new Response<string>("WRONG_RANGE"));
                        return true;
                    }

                    // The decimal input is stored as upper-case hex, for example 255 becomes "FF"
                    // and 4096 becomes "1000". Type 254 is the card type that EditFactor also
                    // treats as hex.
                    string factorValue = outValue.ToString("x").ToUpper();
                    RACSFactor factor = new RACSFactor((int)factorID, 0, false, factorName, factorValue, 254, 0, false, false);
                    // The name must be unique among non-deleted factors, compared with
                    // case-sensitive Equals. This check runs before the value lookup, so a clash
                    // on both reports the name clash.
                    var factorsWithName = LoginActivity._database.DBGetFactors()
                        .Where(n => n.Name.Equals(factorName) && !n.Deleted).ToList();

                    if (factorsWithName.Count > 0)
                    {
                        await this.JsonResponseAsync(new Response<string, string>("EXISTS", factor.Name));
                        return true;
                    }

                    // Cards are stored in hex, so the lookup uses the hex text. An existing
                    // factor with the same value blocks the add and is named in the reply.
                    RACSFactor findFactor = LoginActivity._database.FindFactor(factorValue);

                    if (findFactor != null)
                    {
                        await this.JsonResponseAsync(new Response<string, string>("EXISTS", findFactor.Name));
                        return true;
                    }

                    // New cards are written with credential 0 and status 0, the values given to
                    // the RACSFactor above.
                    LoginActivity._database.DBAddFactor(factor.ID, 0, false, 
                        factor.Name, factor.Value, factor.Type, factor.Status);
                    await this.JsonResponseAsync(new Response<string>("ADDED"));
                }
                else
                {
                    await HTTPservice.setUnauthMessage(this);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new Response<string>("LOGOUT"));

            }

            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/AddPin")]
        public async Task<bool> AddPin()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(this))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    var data = this.RequestFormDataDictionary();
                    var key1 = data.Keys.ElementAt(0);
                    var key2 = data.Keys.ElementAt(1);
                    var key3 = data.Keys.ElementAt(2);
                    var key4 = data.Keys.ElementAt(3);

                    var factorID = Convert.ToInt64((string)data[key1]);
                    var factorName = (string)data[key2];
                    var _factorValue = (string)data[key3];
                    var openNavigation = Convert.ToBoolean((string)data[key4]);
                    long value = 0;
                    long outValue = 0;

                    if (long.TryParse(_factorValue, out value))
                    {
                        outValue = long.Parse(_factorValue);
                    }
                    else
                    {
                        await this.JsonResponseAsync(new Response<string>("WRONG_RANGE"));
                        return true;
                    }

                    // Same name rule as AddCard: an exact match on a non-deleted factor stops the
                    // add and echoes the requested name.
                    var factorsWithName = LoginActivity._database.DBGetFactors()
                        .Where(n => n.Name.Equals(factorName) && !n.Deleted).ToList();

                    if (factorsWithName.Count > 0)
                    {
                        await this.JsonResponseAsync(new Response<string, string>("EXISTS", factorName));
                        return true;
                    }

                    // PINs are stored and looked up as the decimal text of the parsed long, so
                    // "0123" is stored as "123" and collides with an existing "123".
                    RACSFactor findFactor = LoginActivity._database.FindFactor(outValue.ToString());

                    if (findFactor == null)
                    {
                        // Type 1 marks the PIN, as against 254 for cards. If the value is already
                        // in use, the reply names the factor that holds it.
                        RACSFactor factor = new RACSFactor((int)factorID, 0, false, factorName, outValue.ToString(), 1, 0, openNavigation, false);

                        LoginActivity._database.DBAddFactor(factor.ID, 0, false,
                            factor.Name, factor.Value, factor.Type, factor.Status);
                        await this.JsonResponseAsync(new Response<string>("ADDED"));
                    }
                    else
                    {
                        await this.JsonResponseAsync(new Response<string, string>("EXISTS", findFactor.Name));
                    }
                }
                else
                {
                    await HTTPservice.setUnauthMessage(this);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new Response<string>("LOGOUT"));

            }

            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/EditFactor")]
        public async Task<bool> EditFactor()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(this))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    var data = this.RequestFormDataDictionary();
                    var key1 = data.Keys.ElementAt(0);
                    var key2 = data.Keys.ElementAt(1);
                    var key3 = data.Keys.ElementAt(2);
                    var key4 = data.Keys.ElementAt(3);
                    var key5 = data.Keys.ElementAt(4);

                    var factorID = Convert.ToInt64((string)data[key1]);
                    var factorName = (string)data[key2];
                    var _factorValue = (string)data[key3];
                    var factorType = (int)Convert.ToInt64((string)data[key4]);
                    var assignedOw = Convert.ToInt64((string)data[key5]);
                    long value = 0;
                    long outValue = 0;

                    if (long.TryParse(_factorValue, out value))
                    {
                        outValue = long.Parse(_factorValue);
                    }
                    else
                    {
                        await this.JsonResponseAsync(new Response<string>("WRONG_RANGE"));
                        return true;
                    }

                    string factorValue = outValue.ToString("x").ToUpper();

                    RACSFactor findFactor = null;
                    // The lookup has to use the stored format: card 255 is searched as "FF", while
                    // a PIN 255 is searched as "255".
                    if (factorType == 254)
                    {
                        findFactor = LoginActivity._database.FindFactor(factorValue);
                    }
                    else
                    {
                        findFactor = LoginActivity._database.FindFactor(outValue.ToString());
                    }

                    RACSFactor factor = null;
                    
                    // A match on the factor's own ID is not a conflict, so a factor can be saved
                    // with its current value unchanged. Only a different factor holding the value
                    // returns EXISTS.
                    if ((findFactor == null) || (findFactor.ID == factorID))
                    {
                        if (factorType == 254)
                        {
                            factor = new RACSFactor((int)factorID, assignedOw, false, factorName, factorValue, factorType, 0, false, false);
                        }
                        else
                        {
                            factor = new RACSFactor((int)factorID, assignedOw, false, factorName, outValue.ToString(), factorType, 0, false, false);

                        }
                        // The factor's deleted flag is passed as false, and its status as 0, set
                        // on the RACSFactor above.
                        LoginActivity._database.DBEditFactor(factor.ID, factor.CredentialID, false, 
                            factor.Name, factor.Value, factor.Type, factor.Status);
                        await this.JsonResponseAsync(new Response<string>("EDITED"));
                    }
                    else
                    {
                        await this.JsonResponseAsync(new Response<string, string>("EXISTS", findFactor.Name));
                    }
                }
                else
                {
                    await HTTPservice.setUnauthMessage(this);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new Response<string>("LOGOUT"));

            }

            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/DeleteFactor")]
        public async Task<bool> DeleteFactor()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(this))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    var data = this.RequestFormDataDictionary();
                    var key1 = data.Keys.ElementAt(0);

                    var factorID = Convert.ToInt64((string)data[key1]);
                    LoginActivity._database.DBDelFactor(factorID);
                    LoginActivity._database.DBFactorAssignCredential(factorID, 0);
                    LoginActivity._database.DBFactorAssignValue(factorID, "");

                    await this.JsonResponseAsync(new Response<string>("DELETED"));

                }
                else
                {
                    await HTTPservice.setUnauthMessage(this);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new Response<string>("LOGOUT"));

            }

            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/GetFactorNewID")]
        public async Task<bool> GetFactorNewID()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(this))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Proposes the next ID as the current maximum plus one, so a maximum of 41
                    // gives 42. Nothing is reserved here, so the ID is only taken once AddCard or
                    // AddPin stores it.
                    var lastID = LoginActivity._database.DBGetFactorMaxId() + 1;

                    await this.JsonResponseAsync(new Response<long>(lastID));

                }
                else
                {
                    await HTTPservice.setUnauthMessage(this);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new Response<string>("LOGOUT"));

            }

            return true;
        }

        #endregion

        //OFFICE mode
        #region OfficeMode
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeFactors")]
        public async Task<bool> ToggleOfficeMode()
        {
            // The caller's IP and this controller go to HTTPservice.toggleOfficeMode, which writes
            // the response; this handler does no login or token check of its own.
            HTTPservice service = new HTTPservice();
            await service.toggleOfficeMode(this, ipAddress);
            return true;
        }

        #endregion

        public override void SetDefaultHeaders()
        {
            // Every response from this controller is sent with no-cache headers, so the browser
            // fetches factor data fresh each time.
            this.NoCache();
        }
    }

}
