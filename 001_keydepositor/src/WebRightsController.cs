/*
 * Serves the rights pages and the POST endpoints that list access rights, show one right's doors,
 * functions and schedule, list door/fob locations, and add, edit or delete a right together with
 * its rules and function links. Each data endpoint first asks HTTPservice.shouldNavigateToHTML
 * whether the caller's address may use the pages, and then compares the request token. Only after
 * both checks pass does it refresh the shared LoginActivity login flag and time and work through
 * LoginActivity._database. A caller that fails the address check gets a LOGOUT reply, and its
 * address is stored as webServerClientIp. Form fields are read by position, so the page must post
 * them in a fixed order.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;


namespace keydepositor
{
    /// <summary>
    /// Built around one request context. Apart from ipAddress, every value it reads or writes is a
    /// static member of LoginActivity, HTTPservice or ControllerStates, so that state is shared
    /// across requests.
    /// </summary>
    public class WebRightsController : WebApiController
    {
		/// <summary>
		/// Remote address of the caller. Every handler uses it for the page-access check, and it is
		/// stored as webServerClientIp when that check fails.
		/// </summary>
		IPAddress ipAddress;

		public WebRightsController(IHttpContext context)
							: base(context)
		{
			// Captured once in the constructor, so every handler checks the same endpoint.
			ipAddress = context.Request.RemoteEndPoint.Address;
		}
        
		/// <summary>
		/// Serves rights.html with rights.js when the address check passes, and login.html with
		/// login.js otherwise. No token is compared for the page load itself; the POST handlers
		/// below require one.
		/// </summary>
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/rights/*")]
		public async Task<bool> NavigateToRights(WebServer server, HttpListenerContext context)
		{
			//Check if device should be redirected to login (not token based) or to HTML page
			if (HTTPservice.shouldNavigateToHTML(ipAddress))
			{
				LoginActivity.webServerLoginTime = DateTime.Now;
				LoginActivity.webServerLogin = true;


				HTTPservice h = new HTTPservice();
				await h.navigateTo(this, "rights.html", "rights.js");

				return true;
			}

			// The shared login state is cleared and this client's address recorded before its
			// login page is sent.
			LoginActivity.webServerLogin = false;
			LoginActivity.webServerClientIp = ipAddress;

			HTTPservice h2 = new HTTPservice();
			await h2.navigateTo(this, "login.html", "login.js");
			return true;
		}


		//GET RIGHTS LIST
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/GetRights")]
		public async Task<bool> GetRights()
		{
			//Check if device should be redirected to login (not token based) or to HTML page
			if (HTTPservice.shouldNavigateToHTML(ipAddress))
			{
				// A token mismatch only sends the unauthorized message, and the login flag and
				// time stay as they were.
				if (!HTTPservice.compareTokens(this))
				{
					await HTTPservice.setUnauthMessage(this);
				}
				else
				{
					// Each authorized call refreshes the shared login time and sets the login
					// flag.
					LoginActivity.webServerLoginTime = DateTime.Now;
					LoginActivity.webServerLogin = true;

					List<RACSRights> rightList = null;
					List<RightWithFunction> rightDTOsList = new List<RightWithFunction>();                    

					rightList = LoginActivity._database.DBGetRights();


					LoginActivity._database.DBGetRightsnamesNoDel();

					// Only ids returned by DBGetRightsIdsNoDel are listed. Each is matched against
					// the full list from DBGetRights to get its name, enable flag and All value,
					// and its function ids are attached.
					foreach (long id in LoginActivity._database.DBGetRightsIdsNoDel())
					{
						RACSRights r = rightList.FirstOrDefault(r2 => r2.ID == id);

						List<long> FunctionIds = LoginActivity._database.DBGetFunctionsIdsByRights(r.ID);

						// The two empty strings and the false value are the same fixed values for
						// every listed right.
						RightWithFunction r1 = new RightWithFunction(r.ID, r.Name, r.Enable, FunctionIds, "", "", false, r.All);


						rightDTOsList.Add(r1);
					}

					// Office mode is read from the shared preferences on each call and is sent in
					// both reply shapes.
					bool officeMode = HTTPservice._customPreferences.PrefOfficeMode;

					// With personal deposit off, the reply carries the real timetable check and
					// the fixed-fob preference. With it on, isValidTimeTable is forced to true and
					// FixedFobPosition is left out.
					if (!ControllerStates.Instance.PersonalDeposit)
					{
						// rightList is sent as a JSON string nested inside the JSON reply, so the
						// page has to parse it a second time.
						string rightsListA = JsonConvert.SerializeObject(rightDTOsList);
						await this.JsonResponseAsync(new { rightList = rightsListA, isValidTimeTable = HTTPservice.checkServiceFile(), LoginState = ControllerStates.Instance.LoginState, isPersonalDeposit = ControllerStates.Instance.PersonalDeposit, officeMode = officeMode, FixedFobPosition = HTTPservice._customPreferences.PrefFixedFobPosition });
					}
					else
					{
						string rightsListB = JsonConvert.SerializeObject(rightDTOsList);
						await this.JsonResponseAsync(new { rightList = rightsListB, isValidTimeTable = true, LoginState = ControllerStates.Instance.LoginState, isPersonalDeposit = ControllerStates.Instance.PersonalDeposit, officeMode = officeMode });
					}
				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });
			}
			// Always true, so the request counts as handled whichever branch ran.
			return true;
		}




		//GET RIGHTS DETAILS LIST
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/GetRightsDetails")]
		public async Task<bool> GetRightsDetails()
		{
			//Check if device should be redirected to login (not token based) or to HTML page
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

					Dictionary<string, object> rightD = this.RequestFormDataDictionary();

					// The right id is taken from the first form field whatever its name, so the
					// order of the posted fields matters.
					string rightDK_1 = rightD.Keys.ElementAt(0);

					long rightId_A1 = Convert.ToInt64((string)rightD[rightDK_1]);

					List<long> ruleList = LoginActivity._database.DBGetRulesIdsByRight(rightId_A1);

					List<RACSAccessDoorKeyFob> providerFobList = new List<RACSAccessDoorKeyFob>();

					List<string> functions = new List<string>();

					RACSRules rule = null;

					RACSSchedule schedule = null;

					// The schedule shown comes from the first rule only. A right with no rules
					// falls back to schedule id 1.
					if (ruleList.Count > 0)
					{
						long scheduleId = LoginActivity._database.DBGetRule(ruleList[0]).Schedule;
						schedule = LoginActivity._database.DBGetSchedule(scheduleId);
					}
					else
					{
						schedule = LoginActivity._database.DBGetSchedule(1);
					}

					// One fob entry is added per rule, in rule order, so a door used by two rules
					// appears twice.
					foreach (long ruleId in ruleList)
					{
						rule = LoginActivity._database.DBGetRule(ruleId);

						providerFobList.Add(LoginActivity._database.DBGetAccessDoorKeyFob(rule.Location));
					}

					List<long> functionsIds = LoginActivity._database.DBGetFunctionbyRight(rightId_A1);

					// Function 5 takes precedence: if the right has it, only the enrol label is
					// sent. For example, ids [1, 5] give just the enrol label, while ids [1, 3]
					// give the open and deposit labels.
					foreach (long fctId in functionsIds)
					{
						if (fctId == 5)
						{
							functions.Add(LoginActivity.apcontext.GetString(Resource.String.fun_enrol));
						}
					}
                    
					// Reached only when id 5 is absent. Ids 1 to 4 map to the open, close, deposit
					// and withdrawal labels, and any other id is skipped.
					if (functions.Count == 0)
					{
						foreach (long fctId in functionsIds)
						{
							if (fctId == 1)
							{
								functions.Add(LoginActivity.apcontext.GetString(Resource.String.fun_open));
							}
							if (fctId == 2)
							{
								functions.Add(LoginActivity.apcontext.GetString(Resource.String.fun_close));
							}
							if (fctId == 3)
							{
								functions.Add(LoginActivity.apcontext.GetString(Resource.String.fun_deposit));
							}
							if (fctId == 4)
							{
								functions.Add(LoginActivity.apcontext.GetString(Resource.String.fun_withdrawal));
							}
						}
					}

					// The details are wrapped in errorMessageText, the same field the LOGOUT reply
					// uses, so that field holds an object on success and a string on logout.
					await this.JsonResponseAsync(new { errorMessageText = new { providerFobList = providerFobList, functions = functions, schedule = schedule } });

				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });
			}
			return true;
		}


		//GET HOME LOCALISATIONS LIST
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/GetLocalisations")]
		public async Task<bool> GetLocalisations()
		{
			//Check if device should be redirected to login (not token based) or to HTML page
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

					// Returns every door/key fob location, with no filtering by right.
					List<RACSAccessDoorKeyFob> keysMap = LoginActivity._database.DBGetAccessDoorKeyFobs();

					await this.JsonResponseAsync(new
					{
						errorMessageText = new { keysMap = keysMap }
					});

				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });
	        
			}
			return true;
		}

		//ADD RIGHT
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/AddRight")]
		public async Task<bool> AddRight()
		{
			//Check if device should be redirected to login (not token based) or to HTML page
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

					Dictionary<string, object> RightD = this.RequestFormDataDictionary();


					// The nine fields are read by position: id, name, a JSON list of fobs,
					// schedule id, then the open, enable-door, deposit, withdrawal and enrol
					// flags. With fewer than nine fields, ElementAt throws.
					string RightDK_1 = RightD.Keys.ElementAt(0);
					string RightDK_2 = RightD.Keys.ElementAt(1);
					string RightDK_3 = RightD.Keys.ElementAt(2);
					string RightDK_4 = RightD.Keys.ElementAt(3);
					string RightDK_5 = RightD.Keys.ElementAt(4);
					string RightDK_6 = RightD.Keys.ElementAt(5);
					string RightDK_7 = RightD.Keys.ElementAt(6);
					string RightDK_8 = RightD.Keys.ElementAt(7);
					string RightDK_9 = RightD.Keys.ElementAt(8);

					long RightId_A1 = Convert.ToInt64((string)RightD[RightDK_1]);
					string RightName_A2 = (string)RightD[RightDK_2];
					long scheduleId = Convert.ToInt64((string)RightD[RightDK_4]);
					List<long> tabHomeId_A3 = new List<long>();



					// Only the ID of each posted fob is kept; the other fields of the deserialized
					// objects are not used.
					foreach (RACSAccessDoorKeyFob rdkf in JsonConvert.DeserializeObject<List<RACSAccessDoorKeyFob>>((string)RightD[RightDK_3]))
					{
						tabHomeId_A3.Add(Convert.ToInt64(rdkf.ID));
					}

					bool rightOpen_A5 = Convert.ToBoolean((string)RightD[RightDK_5]);
					bool rightEnableDoor_A6 = Convert.ToBoolean((string)RightD[RightDK_6]);
					bool rightDeposit_A7 = Convert.ToBoolean((string)RightD[RightDK_7]);
					bool rightWithdrawal_A8 = Convert.ToBoolean((string)RightD[RightDK_8]);
					bool rightEnrol_A9 = Convert.ToBoolean((string)RightD[RightDK_9]);


					// The flags map to function codes: 1 open, 2 enable door, 3 deposit, 4
					// withdrawal, 5 enrol, with enrol added before withdrawal. For example, open,
					// deposit and enrol set give [1, 3, 5].
					List<int> functionsList = new List<int>();

					if (rightOpen_A5)
						functionsList.Add(1);

					if (rightEnableDoor_A6)
						functionsList.Add(2);

					if (rightDeposit_A7)
						functionsList.Add(3);

					if (rightEnrol_A9)
						functionsList.Add(5);

					if (rightWithdrawal_A8)
						functionsList.Add(4);

					// The right is stored with the client-supplied id cast to int, and with its
					// enable flag set to true.
					LoginActivity._database.DBAddRight((int)RightId_A1, RightName_A2, true, "", "", false, false); //ajouter le right

					long ruleId = 0;
					if (tabHomeId_A3.Count > 0)
					{
						foreach (long providerFobId in tabHomeId_A3) //Ajouter les regles
						{
							// The maximum rule id is read again on every pass, after the previous
							// rule was added. For example, with two fobs and a maximum rule id of
							// 10, the first rule gets 11 and the next read sees the newly added
							// rule.
							ruleId = LoginActivity._database.DBGetRuleMaxId() + 1;


							LoginActivity._database.DBAddRule(new RACSRules(ruleId, RightName_A2, true, scheduleId, providerFobId, false));
							LoginActivity._database.DBAddRight2Rule(RightId_A1, ruleId); //ajouter les liaison right-rule
						}
					}

					if (functionsList.Count > 0)
					{
						foreach (int fct in functionsList)
						{
							LoginActivity._database.DBAddRight2Function(RightId_A1, fct);
						}
					}

					await this.JsonResponseAsync(new { errorMessageText = "ADDED" });

				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });
			}
			return true;
		}

		//UPDATE RIGHT
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/EditRight")]
		public async Task<bool> EditRight()
		{
			//Check if device should be redirected to login (not token based) or to HTML page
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

					Dictionary<string, object> RightD = this.RequestFormDataDictionary();

					string RightDK_1 = RightD.Keys.ElementAt(0);
					string RightDK_2 = RightD.Keys.ElementAt(1);
					string RightDK_3 = RightD.Keys.ElementAt(2);
					string RightDK_4 = RightD.Keys.ElementAt(3);
					string RightDK_5 = RightD.Keys.ElementAt(4);
					string RightDK_6 = RightD.Keys.ElementAt(5);
					string RightDK_7 = RightD.Keys.ElementAt(6);
					string RightDK_8 = RightD.Keys.ElementAt(7);
					string RightDK_9 = RightD.Keys.ElementAt(8);

					// Same positional field layout as AddRight: id, name, fob JSON, schedule id,
					// then the five function flags.
					long RightId_A1 = Convert.ToInt64((string)RightD[RightDK_1]);
					string RightName_A2 = (string)RightD[RightDK_2];
					long scheduleId = Convert.ToInt64((string)RightD[RightDK_4]);

					List<RACSAccessDoorKeyFob> tabFob_A3 = JsonConvert.DeserializeObject<List<RACSAccessDoorKeyFob>>((string)RightD[RightDK_3]);

					bool rightOpen_A5 = Convert.ToBoolean((string)RightD[RightDK_5]);
					bool rightEnableDoor_A6 = Convert.ToBoolean((string)RightD[RightDK_6]);
					bool rightDeposit_A7 = Convert.ToBoolean((string)RightD[RightDK_7]);
					bool rightWithdrawal_A8 = Convert.ToBoolean((string)RightD[RightDK_8]);
					bool rightEnrol_A9 = Convert.ToBoolean((string)RightD[RightDK_9]);

					// The edited right is built with enable set to true and the same fixed values
					// that AddRight stores.
					RACSRights rightForUpdate = new RACSRights(RightId_A1, RightName_A2, true, "", "", false, false);


					List<int> functionsList = new List<int>();

					if (rightOpen_A5)
						functionsList.Add(1);

					if (rightEnableDoor_A6)
						functionsList.Add(2);

					if (rightDeposit_A7)
						functionsList.Add(3);

					if (rightEnrol_A9)
						functionsList.Add(5);

					if (rightWithdrawal_A8)
						functionsList.Add(4);

					LoginActivity._database.DBEditRight(rightForUpdate); //edition de la record dans la table right 	



					// Existing rules and links are removed and recreated rather than compared. The
					// right2rule links and every rule of the right go first, then all function
					// links, and then the new set is written.
					List<long> rulesIds = LoginActivity._database.DBGetRulesIdsByRight(RightId_A1);

					if (rulesIds != null)
					{
						foreach (long ruleId in rulesIds)
						{
							LoginActivity._database.DBDelRight2RulebyRight(RightId_A1);//suppression des data associe a la regle dans la table 'right2rule'   
							LoginActivity._database.DBDelRule(ruleId);//suppression des regles associees au right
						} 
					}

					LoginActivity._database.DBDelRight2FunctionByRight(RightId_A1); //suppression des data associe au right dans la table right2function

					if (functionsList.Count > 0) //En tenant compte du nouveau choix et les data right-regle
					{
						foreach (int i in functionsList)
						{
							LoginActivity._database.DBAddRight2Function(RightId_A1, i);
						}
					}




					// The next rule id is read once and then counted up locally, because the new
					// rules are only written afterwards in one mass insert. For example, a maximum
					// id of 7 and two posted fobs give rules 8 and 9.
					long newMaxId = LoginActivity._database.DBGetRuleMaxId() + 1;


					List<RACSRules> rules = new List<RACSRules>();

					List<Right2Rule> right2rules = new List<Right2Rule>();

					foreach (RACSAccessDoorKeyFob f in tabFob_A3) //Edition des regles
					{
						rules.Add(new RACSRules(newMaxId, RightName_A2, true, scheduleId, Convert.ToInt64(f.ID), false)); 
						right2rules.Add(new Right2Rule(RightId_A1, newMaxId));
						newMaxId ++;
					}

					// The mass inserts run only for a non-empty fob list, so an empty list leaves
					// the right with no rules.
					if (rules.Count > 0)
					{
						LoginActivity._database.DBAddRuleMass(rules);
					}

					if (right2rules.Count > 0)
					{
						LoginActivity._database.DBAddRight2RuleMass(right2rules);
					}

					await this.JsonResponseAsync(new { errorMessageText = "EDITED" });

				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });
			}
			return true;
		}
        
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/DeleteRight")]
		public async Task<bool> DeleteRight()
		{
			//Check if device should be redirected to login (not token based) or to HTML page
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

					Dictionary<string, object> RightD = this.RequestFormDataDictionary();

					string RightDK_1 = RightD.Keys.ElementAt(0);
	            
					// The right id is the first posted field, as in GetRightsDetails.
					long RightId_A1 = Convert.ToInt64((string)RightD[RightDK_1]);
				
					List<long> credentialsId = LoginActivity._database.DBGetCredentialByRightId(RightId_A1);

					string concatCrendentical = "";
					RACSCredential c;

					foreach (long id in credentialsId)
					{
						c = LoginActivity._database.DBGetCredential(id);
						if (c != null)
						{
							if (concatCrendentical.Length > 0)
								concatCrendentical += ", ";
							concatCrendentical += c.Name;
						}
					}


					// Removal runs from dependents to the right itself: rules, the right2rule
					// links, credential links and function links are deleted, and the right row
					// goes last.
					foreach (long ruleId in LoginActivity._database.DBGetRulesIdsByRight(RightId_A1)) //suppression des regles associees au right
					{

						LoginActivity._database.DBDelRule(ruleId);
					}


					LoginActivity._database.DBDelRight2RulebyRight(RightId_A1);//suppression de la record au niveau de la table 'right2rule'

					LoginActivity._database.DBDelCredential2RightByRight(RightId_A1);//suppression du right dans la table 'crendential2Right'

					LoginActivity._database.DBDelRight2FunctionByRight(RightId_A1); //suppression des data associe au right dans la table right2function

					LoginActivity._database.DBDelRight(RightId_A1);//suppression de la record au niveau de la table 'right'

					await this.JsonResponseAsync(new { errorMessageText = "DELETED" });

				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });
			}
			return true;
		}

		//GET NEW RIGHT ID
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/GetRightNewID")]
		public async Task<bool> GetRightNewID()
		{
           
			//Check if device should be redirected to login (not token based) or to HTML page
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


					// Only proposes the current maximum plus one and stores nothing. AddRight uses
					// whatever id the client then posts in its first field.
					long maxId = LoginActivity._database.DBGetRightMaxId() + 1;


					await this.JsonResponseAsync(new { errorMessageText = maxId });


				}
			}
			else
			{
				LoginActivity.webServerLogin = false;
				LoginActivity.webServerClientIp = ipAddress;

				await this.JsonResponseAsync(new { errorMessageText = "LOGOUT" });

			}
			return true;
		}

		/// <summary>
		/// Unlike the other handlers, this one runs no address or token check of its own. It passes
		/// the request and the caller's address to HTTPservice.toggleOfficeMode.
		/// </summary>
		[WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/ToggleOfficeModeRights")]
		public async Task<bool> ToggleOfficeMode()
		{
			HTTPservice hTTPservice = new HTTPservice();
			await hTTPservice.toggleOfficeMode(this, ipAddress);
			return true;
		}
	}
}
