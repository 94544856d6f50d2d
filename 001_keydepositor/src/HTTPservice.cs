/*
 * Runs the embedded web server as a sticky Android service and builds the HTML pages it serves.
 * StartWebServer loads preferences into the shared static _customPreferences, binds EmbedIO to the
 * local address and registers the API controllers, while OnStartCommand also starts a one-second
 * timer that can tear the server down and start it again. navigateTo assembles a page through
 * htmlContent, which splices the HTML, jQuery, script and stylesheet files from a versioned folder
 * and records each absent one in listOfMissingFiles; when that list is not empty, a 404 page
 * naming them is served and a periodic re-download is started. Requests are gated by
 * shouldNavigateToHTML, which checks login state, client address and timeout, and by
 * compareTokens, which matches the X-CSRF-TOKEN header against the token htmlContent last embedded
 * in a page. The remaining helpers turn event lists into PDF or spreadsheet reports, optionally
 * mailed over SMTP, and map event locales to cabinet, slot or box names.
 */
using System;
using Android.App;
using System.Threading;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;
using System.Net;
using Unosquare.Labs.EmbedIO;
using Android.Content;
using Android.OS;
using System.Collections.Generic;
using Unosquare.Labs.EmbedIO.Modules;
using Dratara.Ma.Core.Preferences;
using System.Linq;
using iTextSharp.text;
using Font = iTextSharp.text.Font;
using FontFactory = iTextSharp.text.FontFactory;
using Paragraph = iTextSharp.text.Paragraph;
using Document = iTextSharp.text.Document;
using keydepositor.Adapters;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using iTextSharp.text.pdf;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using System.Timers;
using MimeKit;
using System.ComponentModel;

namespace keydepositor
{
    /// <summary>
    /// Started, not bound, Android service. Most of its state lives in static fields, so the static
    /// helpers and any caller share the same token, missing-file list, preferences and download
    /// timer.
    /// </summary>
    [Service]
    class HTTPservice : Service
    {
        /// <summary>
        /// Base64 form of the current CSRF token. generateCSRFToken overwrites it each time a page
        /// with a &lt;!--js--&gt; marker is built, and compareTokens checks request headers against
        /// it, so only the token of the most recently built page is accepted.
        /// </summary>
        public static string PrefCsrfToken = "";
        /// <summary>
        /// Created by StartWebServer and disposed by StopWebServer; a reconnect replaces it with a
        /// new instance.
        /// </summary>
        private WebServer _server;
        /// <summary>
        /// Starting value only; StartWebServer overwrites it with the local IP address and the
        /// configured port before creating the server.
        /// </summary>
        public static string Url = "http://localhost:9788/";
        /// <summary>
        /// Appended to htmlPathFromExtras to name the versioned page folder and to each download
        /// URL; with a base of P/html the pages are read from P/html150.
        /// </summary>
        public static int htmlVersion = 150;
        /// <summary>
        /// Base folder for the page files, taken from the htmlFilePath extra of the start intent;
        /// the version number is appended to it with no separator.
        /// </summary>
        public static string htmlPathFromExtras = "";
        /// <summary>
        /// Names of page resources found absent by the last htmlContent call. It is cleared at the
        /// start of every call, and when it is not empty navigateTo serves the 404 page instead of
        /// the requested page.
        /// </summary>
        public static List<string> listOfMissingFiles = new List<string>();
        /// <summary>
        /// List items that navigateTo builds from listOfMissingFiles and substitutes for {0} in
        /// error404.html; htmlContent resets it.
        /// </summary>
        public static string liMissingFileNames = "";
        /// <summary>
        /// Self-contained 404 markup with {0} where the list items go. Its localized texts are
        /// resolved once, when the static fields are initialized, not on each request.
        /// </summary>
        public static string error404html = "<!DOCTYPE html>" +
            "<html>" +
            "<head>" +
                "<meta charset=\"utf-8\">" +
                "<title>" + StringLocal.FindSpecialTag("<#>website_title<#>") + "</title>" +
                "<style>" +
                    "html,body{height:100%;width:100%;overflow:hidden;font-family:\"Gill Sans Extrabold\", Helvetica,sans-serif;" +
                               "color: #5C5C5C;}" +
                    "body{margin:0px;}" +
                    ".center{width:50%;height:fit-content;text-align:center;margin:0 auto;position: absolute;left:50%;top:50%;" +
                             "-webkit-transform: translate(-50%,-70%);transform: translate(-50%,-70%);padding: 50px;" +
                             "color: #5C5C5C;}" +
                    ".divider404{font-size:100pt;font-weight:bold;display:block;text-align:center;padding: 2%;" +
                                "color: #0275d8;}" +
                    ".pageNotFoundDivider{font-size:50pt;display: block;text-align: center;padding: 2%;}" +
                    ".missingFilesDivider{font-size: 20pt;display: inline-table;text-align: center;padding: 2%;}" +
                    ".missingFileName{list-style:none;}" +
                    ".missingFileNameList li{position: relative;display: block;padding: .4em .4em .4em .2em;*padding: .4em;margin: .5em 0;" +
                        "background: #DDD;color: #5C5C5C;text-decoration: none;border-radius: .3em;transition: all .3s ease-out;}" +
                    ".missingFileNameList li:before{content: counter(li);counter-increment: li;position: absolute;left: -1.3em;top: 50%;" +
                        "margin-top: -1em;background: #0275D8;color: white;height: 2em;width: 2em;line-height: 2em;text-align: center;" +
                        "font-weight: bold;border-radius: 2em;transition: all .3s ease-out;}" +
                     "ol{counter-reset: li; list-style: none;*list-style: decimal;font: 15px \"Gill Sans Extrabold\", Helvetica, sans-serif;padding: 0;}ol ol{margin: 0 0 0 2em;}" +
                 "</style>" +
            "</head>" +
            "<body>" +
                "<div class=\"center\">" +
                    "<div class=\"divider404\">404</div>" +
                    "<div class=\"pageNotFoundDivider\">" + StringLocal.FindSpecialTag("<#>page_not_found_message<#>") + "</div>" +
                    "<div class=\"missingFilesDivider\">" + StringLocal.FindSpecialTag("<#>missing_files_messsage<#>") +
                        "<br>" +
                        "<ol class=\"missingFileNameList\">" +
                            "{0}" +
                        "</ol>" +
                    "</div>" +
                "</div>" +
            "</body>" +
            "</html>";
        /// <summary>
        /// Raised by downloadHtmlFilesFromServer when there is no local index.txt and the server
        /// has none either; htmlContent then reports only index.txt as missing. Only a later
        /// successful HEAD check of the remote index.txt clears it again.
        /// </summary>
        public static bool allFilesMissing = false;
        /// <summary>
        /// Root folder for the StaticFilesModule registered in StartWebServer.
        /// </summary>
        private readonly string _filePath = "/sdcard";

        /// <summary>
        /// Reads a manifest resource of the given assembly as text, after mapping the name through
        /// FormatResourceName; returns null when no resource has that name. Both the stream and the
        /// reader are disposed by the using blocks, even if reading throws.
        /// </summary>
        public static string GetEmbeddedResource(string resourceName, Assembly assembly)
        {
            resourceName = FormatResourceName(assembly, resourceName);
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Turns a relative path into a manifest resource name: spaces become underscores and both
        /// kinds of slash become dots, with the assembly name in front. For an assembly named App
        /// and "web files/index.html" the result is App.web_files.index.html.
        /// </summary>
        public static string FormatResourceName(Assembly assembly, string resourceName)
        {
            return assembly.GetName().Name + "." + resourceName.Replace(" ", "_").Replace("\\", ".").Replace("/", ".");
        }

        //************************************
        //WEBSERVER REQUEST
        //************************************
        public async Task toggleOfficeMode(IHttpContext context, IPAddress ipAddress)
        {
            // Flips office mode for a browser session. The session must pass shouldNavigateToHTML
            // and the request must carry the current CSRF token. A valid request refreshes the
            // login time, which restarts the timeout window, and answers with the new state as
            // JSON.
            if (shouldNavigateToHTML(ipAddress))
            {
                // On a token mismatch nothing changes and the session-expired message is returned;
                // on a match compareTokens has already echoed the token into the response header.
                if (!compareTokens(context))
                {
                    await setUnauthMessage(context);
                }
                else
                {
                    // Refreshing the login time here makes the timeout in shouldNavigateToHTML
                    // count from the last authorized action rather than from the login.
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;

                    // The flipped preference is persisted first, then handed to ControllerStates
                    // with Webofficeact raised alongside it.
                    bool stateActivated = toggleOfficeState();
                    ControllerStates.Instance.Webofficeactval = (stateActivated);
                    ControllerStates.Instance.Webofficeact = (true);
                    await context.JsonResponseAsync(new FinalText<bool>(stateActivated), default(CancellationToken), true);
                }
            }
            else
            {
                // A session that fails the check is marked logged out and the caller's address is
                // stored as webServerClientIp; the client gets LOGOUT instead of a state.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await context.JsonResponseAsync(new FinalText<string>("LOGOUT"), default(CancellationToken), true);
            }
        }

        /// <summary>
        /// Serves a page assembled by htmlContent from the versioned folder, with a cookie header
        /// attached. If any file was missing, the 404 page listing them is served instead and the
        /// periodic download timer is started; otherwise that timer is stopped and the page is
        /// sent.
        /// </summary>
        public async Task navigateTo(IHttpContext context, string htmlFileName, string jsFileName)
        {
            string htmlVersionString = htmlVersion.ToString();
            string filePath = htmlPathFromExtras + htmlVersionString;

            // htmlContent must run before the missing-file check below, because it refills
            // listOfMissingFiles for this request.
            string htmlContentNav = htmlContent(filePath, htmlFileName, jsFileName);

            Cookie cookie = new Cookie();
            cookie.Name = "DrataraCookie";
            cookie.Secure = true;
            cookie.HttpOnly = true;

            cookie.Value = "vendor";
            // The header text comes out as name=value;path=/;SameSite=Strict;HttpOnly; with the
            // SameSite attribute carried inside the path argument of the format string.
            string cookieContainer = string.Format("{0}={1};path={2};HttpOnly;", cookie.Name, cookie.Value, "/;SameSite=Strict");

            // If an earlier step already set a cookie, the text is appended to that header value
            // instead of adding a second header.
            if (context.Response.Headers["Set-Cookie"] == null)
            {
                context.Response.Headers.Add("Set-Cookie", cookieContainer);
            }
            else
            {
                context.Response.Headers["Set-Cookie"] += cookieContainer;
            }

            if (listOfMissingFiles.Count > 0)
            {
                // Calling this on every missing-file response is harmless:
                // runDownloadHtmlFilesTimer does nothing when a timer already exists.
                runDownloadHtmlFilesTimer();

                // Empty names are skipped; each remaining name becomes one <li> appended to
                // liMissingFileNames.
                foreach (string fileName in listOfMissingFiles)
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        liMissingFileNames += "<li class=\"missingFileName\">" + fileName + "</li>";
                    }
                }

                // The 404 template is read from the same versioned folder as the page. Only lines
                // holding {0} receive the list, and those lines skip FindSpecialTag and get no
                // newline; all other lines are tag-resolved.
                string error404htmlPath = System.IO.Path.Combine(new Java.IO.File(filePath).ToString(), "error404.html");
                string error404html2Write = "";

                if (System.IO.File.Exists(error404htmlPath))
                {
                    string[] lines200 = System.IO.File.ReadAllLines(error404htmlPath);

                    foreach (string line200 in lines200)
                    {
                        if (line200.Contains("{0}"))
                        {
                            string htmlFileContentPlusScript = line200.Replace("{0}", liMissingFileNames);
                            error404html2Write += htmlFileContentPlusScript;
                        }
                        else
                        {
                            error404html2Write += StringLocal.FindSpecialTag(line200 + "\n");
                        }
                    }
                }

                // If error404.html is itself absent, error404html2Write stays empty and an empty
                // HTML body is sent.
                await context.HtmlResponseAsync(error404html2Write);
            }
            else
            {
                // All files are present, so any running download timer is stopped before the page
                // is sent.
                stopDownloadHtmlFilesTimer();
                await context.HtmlResponseAsync(htmlContentNav);
            }
        }

        /// <summary>
        /// Builds a page from htmlFileName in filePath. Lines are tag-resolved through
        /// StringLocal.FindSpecialTag, generated markup is inserted after marker comments, and
        /// jQuery, the script (prefixed with a fresh CSRF token) and styles.css are inlined. Every
        /// absent file is added to listOfMissingFiles, and whatever content could be built is still
        /// returned.
        /// </summary>
        public static string htmlContent(string filePath, string htmlFileName, string jsFileName)
        {
            // Clearing here makes the list describe only this call; navigateTo reads it right
            // after.
            listOfMissingFiles.Clear();
            liMissingFileNames = "";
            string htmlFileContent = "";

            string developerDirectory = new Java.IO.File(filePath).ToString();

            string htmlPath = System.IO.Path.Combine(developerDirectory, htmlFileName);
            string cssPath = System.IO.Path.Combine(developerDirectory, "styles.css");
            string jqueryMinPath = System.IO.Path.Combine(developerDirectory, "jquery-3.6.0.min.js");
            string jqueryEasingMinPath = System.IO.Path.Combine(developerDirectory, "jquery.easing.min.js");
            string jsPath = System.IO.Path.Combine(developerDirectory, jsFileName);

            if (System.IO.File.Exists(htmlPath))
            {
                string[] lines200 = System.IO.File.ReadAllLines(htmlPath);

                foreach (string line200 in lines200)
                {
                    
                    // The logo marker line is not copied itself; it is replaced by an <img> whose
                    // PNG is inlined as a base64 data URI, so the page needs no separate image
                    // request. This test comes before the mode branches, so it applies in both
                    // modes.
                    if (line200.Contains("<!--img_src-->"))
                    {
                        string pathToLogo = filePath + "/images/logo.png";

                        if (System.IO.File.Exists(pathToLogo))
                        {
                            string imgBase64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(pathToLogo));
                            string imgsrc = "<img src=\"data:image/png;base64," + imgBase64 + "\" class=\"logo\">";
                            htmlFileContent += imgsrc;
                        }
                        else if (!listOfMissingFiles.Contains("images/logo.png"))
                        {
                            listOfMissingFiles.Add("logo.png");
                        }
                    }
                    else if (ControllerStates.Instance.PersonalDeposit)
                    {
                        if (!line200.Contains("nav_button_fob_label") && !line200.Contains("nav_item_label_schedules") &&
                            !line200.Contains("nav_item_label_rights") && !line200.Contains("nav_item_label_office_mode") &&
                            !line200.Contains("nav_item_label_alarms") && !line200.Contains("nav_item_label_reservations") &&
                            !line200.Contains("nav_item_label_key_status"))
                        {
                            htmlFileContent += StringLocal.FindSpecialTag(line200 + "\n");
                        }

                        // With <!--box_service--> (18 characters) at index 500, the button is
                        // inserted at 518, so the marker stays and the button follows it.
                        if (line200.Contains("<!--box_service-->"))
                        {
                            int index = htmlFileContent.IndexOf("<!--box_service-->");
                            htmlFileContent = htmlFileContent.Insert(index + "<!--box_service-->".Length,
                                "\n" + StringLocal.FindSpecialTag("<button id=\"boxServiceButtonID\" type=\"button\" class=\"navButton\" onclick=\"navigateToHref('box_service')\">" +
                                    "<#>nav_item_label_box_service<#></button>\n"));
                        }

                        if (line200.Contains("<!--box_group-->"))
                        {
                            // The group button is added for every RCC512mode value except 1.
                            if (_customPreferences.RCC512mode != 1)
                            {
                                int index = htmlFileContent.IndexOf("<!--box_group-->");
                                htmlFileContent = htmlFileContent.Insert(index + "<!--box_group-->".Length,
                                    "\n" + StringLocal.FindSpecialTag("<button id=\"boxGroupButtonID\" type=\"button\" class=\"navButton\" onclick=\"navigateToHref('box_group')\">" +
                                        "<#>nav_item_label_box_group<#></button>\n"));
                            }
                        }

                        if (line200.Contains("<!--button_add_user-->"))
                        {
                            string addButtonHtml = "";

                            // RCC512mode chooses the add buttons: 4 gives two buttons calling
                            // addUser(false) and addUser(true), 0 gives a single addUser(false),
                            // and any other value gives a single addUser(true).
                            if (_customPreferences.RCC512mode == 4)
                            {
                                addButtonHtml =
                                "<button type=\"button\" id=\"addButtonID\" class=\"addItemButton\" onclick=\"addUser(false)\">" +
                                  "<i class=\"material-icons\">add</i><span style=\"display:block\"><#>button_add<#></span>" +
                                "</button>" +
                                "<button type=\"button\" id=\"addWithBoxButtonID\" class=\"addItemButton\" onclick=\"addUser(true)\">" +
                                  "<i class=\"material-icons\">add</i><span style=\"display:block\"><#>button_add_with_box<#></span>" +
                                "</button>";
                            }
                            else if (_customPreferences.RCC512mode == 0)
                            {
                                addButtonHtml =
                                "<button type=\"button\" id=\"addButtonID\" class=\"addItemButton\" onclick=\"addUser(false)\">" +
                                  "<i class=\"material-icons\">add</i><span style=\"display:block\"><#>button_add<#></span>" +
                                "</button>";
                            }
                            else
                            {
                                addButtonHtml =
                                "<button type=\"button\" id=\"addButtonID\" class=\"addItemButton\" onclick=\"addUser(true)\">" +
                                  "<i class=\"material-icons\">add</i><span style=\"display:block\"><#>button_add<#></span>" +
                                "</button>";
                            }


                            int index = htmlFileContent.IndexOf("<!--button_add_user-->");
                            htmlFileContent = htmlFileContent.Insert(index + "<!--button_add_user-->".Length,
                                "\n" + StringLocal.FindSpecialTag(addButtonHtml + "\n"));
                        }

                        if (line200.Contains("<!--editUserBoxDropdownID-->"))
                        {
                            // Box dropdowns appear only for positive RCC512mode values; zero or a
                            // negative value leaves the marker alone.
                            if (_customPreferences.RCC512mode > 0)
                            {
                                string editUserBoxDropdownHtml =
                                "<div class=\"popupViewsContainer\">\n" +
                                "<p class=\"label\" id=\"editBoxLabelID\"><#>DialogCredentialBoxes<#></p>\n" +
                                "</div>\n" +
                                "<div class=\"popupViewsContainer\">\n" +
                                "<div class=\"rightCreationDropdown\">\n" +
                                "<button onclick=\"editUserBoxDropdown()\" class=\"rightCreationDropdownButton\" " +
                                "id=\"editUserBoxDropdownButtonID\"></button>\n" +
                                "<div id=\"editUserBoxDropdownID\" class=\"rightCreationDropdown-content\">\n" +
                                "</div>\n" +
                                "</div>\n" +
                                "</div>\n";
                            int index = htmlFileContent.IndexOf("<!--editUserBoxDropdownID-->");
                            htmlFileContent = htmlFileContent.Insert(index + "<!--editUserBoxDropdownID-->".Length,
                                "\n" + StringLocal.FindSpecialTag(editUserBoxDropdownHtml + "\n"));
                            }
                        }

                        // This marker starts an else-if chain with the e-mail and postman markers,
                        // so only the first of them found on a line is expanded. The blocks above
                        // are separate ifs and can all fire on one line.
                        if (line200.Contains("<!--addUserBoxDropdownID-->"))
                        {
                            if (_customPreferences.RCC512mode > 0)
                            {
                                string addUserBoxDropdownHtml =
                                "<div class=\"popupViewsContainer\">\n" +
                                "<p class=\"label\" id=\"addBoxLabelID\"><#>DialogCredentialBoxes<#></p>\n" +
                                "</div>\n" +
                                "<div class=\"popupViewsContainer\">\n" +
                                "<div class=\"rightCreationDropdown\">\n" +
                                "<button onclick=\"addUserBoxDropdown()\" class=\"rightCreationDropdownButton\" " +
                                "id=\"addUserBoxDropdownButtonID\"></button>\n" +
                                "<div id=\"addUserBoxDropdownID\" class=\"rightCreationDropdown-content\">\n" +
                                "</div>\n" +
                                "</div>\n" +
                                "</div>\n";

                                int index = htmlFileContent.IndexOf("<!--addUserBoxDropdownID-->");
                                htmlFileContent = htmlFileContent.Insert(index + "<!--addUserBoxDropdownID-->".Length,
                                    "\n" + StringLocal.FindSpecialTag(addUserBoxDropdownHtml + "\n"));
                            }
                        }
                        else if (line200.Contains("<!--addEmail-->"))
                        {
                            // E-mail inputs, and the postman checkboxes in the next branches, are
                            // only added when RCC512mode is 4.
                            if (_customPreferences.RCC512mode == 4)
                            {
                                string addEmailHtml =
                                "<div class=\"popupViewsContainer\">\n" +
                                "<p class=\"label\" id=\"addEmailLabelID\"><#>DialogCredentialMail<#></p>\n" +
                                "</div>\n" +
                                "<div class=\"popupViewsContainer\">\n" +
                                "<input type=\"text\" class=\"inputEditionCreation\" id=\"addEmailInputID\" maxlength=\"100\"/>" +
                                "</div>\n";

                                int index = htmlFileContent.IndexOf("<!--addEmail-->");
                                htmlFileContent = htmlFileContent.Insert(index + "<!--addEmail-->".Length,
                                    "\n" + StringLocal.FindSpecialTag(addEmailHtml + "\n"));
                            }
                        }
                        else if (line200.Contains("<!--editEmail-->"))
                        {
                            if (_customPreferences.RCC512mode == 4)
                            {
                                string editEmailHtml =
                                "<div class=\"popupViewsContainer\">\n" +
                                "<p class=\"label\" id=\"editEmailLabelID\"><#>DialogCredentialMail<#></p>\n" +
                                "</div>\n" +
                                "<div class=\"popupViewsContainer\">\n" +
                                "<input type=\"text\" class=\"inputEditionCreation\" id=\"editEmailInputID\" maxlength=\"100\"/>" +
                                "</div>\n";

                                int index = htmlFileContent.IndexOf("<!--editEmail-->");
                                htmlFileContent = htmlFileContent.Insert(index + "<!--editEmail-->".Length,
                                    "\n" + StringLocal.FindSpecialTag(editEmailHtml + "\n"));
                            }
                        }

                        else if (line200.Contains("<!--addPostman-->"))
                        {
                            if (_customPreferences.RCC512mode == 4)
                            {
                                string addPostmanHtml =
                                "<label class=\"customCheckbox customCheckbox-checkbox\">\n" +
                                "<#>UserPostMan<#>\n" +
                                "<input type=\"checkbox\" id=\"addPostmanCheckboxID\"/>\n" +
                                "<div class=\"customCheckbox_indicator\"></div>\n" +
                                "</label>";

                                int index = htmlFileContent.IndexOf("<!--addPostman-->");
                                htmlFileContent = htmlFileContent.Insert(index + "<!--addPostman-->".Length,
                                    "\n" + StringLocal.FindSpecialTag(addPostmanHtml + "\n"));
                            }
                        }
                        else if (line200.Contains("<!--editPostman-->"))
                        {
                            if (_customPreferences.RCC512mode == 4)
                            {
                                string editPostmanHtml =
                                "<label class=\"customCheckbox customCheckbox-checkbox\">\n" +
                                "<#>UserPostMan<#>\n" +
                                "<input type=\"checkbox\" id=\"editPostmanCheckboxID\"/>\n" +
                                "<div class=\"customCheckbox_indicator\"></div>\n" +
                                "</label>";

                                int index = htmlFileContent.IndexOf("<!--editPostman-->");
                                htmlFileContent = htmlFileContent.Insert(index + "<!--editPostman-->".Length,
                                    "\n" + StringLocal.FindSpecialTag(editPostmanHtml + "\n"));
                            }
                        }
                    }
                    else
                    {
                        // Outside PersonalDeposit each line is copied with its tags resolved; the
                        // markers are filled after the loop, on the whole text.
                        htmlFileContent += StringLocal.FindSpecialTag(line200 + "\n");
                    }
                }


                // Second pass over the whole text: these markers may sit anywhere, and each is
                // filled at its first occurrence only.
                if (ControllerStates.Instance.PersonalDeposit)
                {
                    if (htmlFileContent.Contains("<!--top_bar_title-->"))
                    {
                        int index = htmlFileContent.IndexOf("<!--top_bar_title-->");
                        string prefOwner = _customPreferences.PrefOwner;

                        // An owner of "" or "none" gives the bare title; any other owner is added
                        // in parentheses, so an owner of Hall A gives the title followed by (Hall
                        // A).
                        if (prefOwner.Equals("") || prefOwner.Equals("none"))
                        {
                            htmlFileContent = htmlFileContent.Insert(index + "<!--top_bar_title-->".Length,
                                "\n" + StringLocal.FindSpecialTag("<#>box_controller_top_bar_title<#>\n"));
                        }
                        else
                        {
                            htmlFileContent = htmlFileContent.Insert(index + "<!--top_bar_title-->".Length,
                                "\n" + StringLocal.FindSpecialTag("<#>box_controller_top_bar_title<#> (" + prefOwner + ")\n"));
                        }
                    }

                    if (htmlFileContent.Contains("<!--reportKey-->"))
                    {
                        string reportKeyString = "<a id=\"2\" onclick=\"navigateToHref('reportBox')\"><#>EventReportBoxReport<#></a>";
                        int index = htmlFileContent.IndexOf("<!--reportKey-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--reportKey-->".Length,
                            "\n" + StringLocal.FindSpecialTag(reportKeyString + "\n"));
                    }
                }
                else
                {
                    // replaceFobsToAssets fills the fob-related labels before the key-status
                    // labels below.
                    htmlFileContent = replaceFobsToAssets(htmlFileContent);

                    // In this mode each label marker gets the _gp text when
                    // ControllerStates.GeneralPurpose is set and the plain text otherwise. Unlike
                    // the inserts above, these add no newline, so the text sits directly after the
                    // marker.
                    if (htmlFileContent.Contains("<!--nav_button_key_status_label-->"))
                    {
                        string stringTag = "";
                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            stringTag = "<#>nav_item_label_key_status_gp<#>";
                        }
                        else
                        {
                            stringTag = "<#>nav_item_label_key_status<#>";
                        }

                        int index = htmlFileContent.IndexOf("<!--nav_button_key_status_label-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--nav_button_key_status_label-->".Length,
                            StringLocal.FindSpecialTag(stringTag));
                    }

                    if (htmlFileContent.Contains("<!--ksbl-->"))
                    {
                        string stringTag = "";
                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            stringTag = "<#>key_status_gp_breadcrumb_label<#>";
                        }
                        else
                        {
                            stringTag = "<#>key_status_breadcrumb_label<#>";
                        }

                        int index = htmlFileContent.IndexOf("<!--ksbl-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--ksbl-->".Length,
                            StringLocal.FindSpecialTag(stringTag));
                    }

                    if (htmlFileContent.Contains("<!--kstht-->"))
                    {
                        string stringTag = "";
                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            stringTag = "<#>key_status_gp_table_header_title<#>";
                        }
                        else
                        {
                            stringTag = "<#>key_status_table_header_title<#>";
                        }

                        int index = htmlFileContent.IndexOf("<!--kstht-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--kstht-->".Length,
                            StringLocal.FindSpecialTag(stringTag));
                    }

                    if (htmlFileContent.Contains("<!--reportKey-->"))
                    {
                        string reportReportString = "";
                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            reportReportString = "<a id=\"2\" onclick=\"navigateToHref('reportKey')\"><#>EventReportKeyReportGP<#></a>";
                        }
                        else
                        {
                            reportReportString = "<a id=\"2\" onclick=\"navigateToHref('reportKey')\"><#>EventReportKeyReport<#></a>";
                        }
                        int index = htmlFileContent.IndexOf("<!--reportKey-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--reportKey-->".Length,
                            "\n" + StringLocal.FindSpecialTag(reportReportString + "\n"));
                    }

                    if (htmlFileContent.Contains("<!--key_report_label-->"))
                    {
                        string reportKeyReport = "";

                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            reportKeyReport = "<#>EventReportKeyReportGP<#>";
                        }
                        else
                        {
                            reportKeyReport = "<#>EventReportKeyReport<#>";
                        }

                        int index = htmlFileContent.IndexOf("<!--key_report_label-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--key_report_label-->".Length,
                            StringLocal.FindSpecialTag(reportKeyReport));
                    }

                    if (htmlFileContent.Contains("<!--choose_key_report_button_label-->"))
                    {
                        string chooseKeyReport = "";

                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            chooseKeyReport = "<#>ReportMenuChooseGP<#>";
                        }
                        else
                        {
                            chooseKeyReport = "<#>ReportMenuChoose<#>";
                        }

                        int index = htmlFileContent.IndexOf("<!--choose_key_report_button_label-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--choose_key_report_button_label-->".Length,
                            StringLocal.FindSpecialTag(chooseKeyReport));
                    }

                    if (htmlFileContent.Contains("<!--choose_key_report_button_label2-->"))
                    {
                        string chooseKeyReport2 = "";

                        if (ControllerStates.Instance.GeneralPurpose)
                        {
                            chooseKeyReport2 = "<#>ReportMenuChooseGP<#>";
                        }
                        else
                        {
                            chooseKeyReport2 = "<#>ReportMenuChoose<#>";
                        }

                        int index = htmlFileContent.IndexOf("<!--choose_key_report_button_label2-->");
                        htmlFileContent = htmlFileContent.Insert(index + "<!--choose_key_report_button_label2-->".Length,
                            StringLocal.FindSpecialTag(chooseKeyReport2));
                    }

                    if (htmlFileContent.Contains("<!--top_bar_title-->"))
                    {
                        int index = htmlFileContent.IndexOf("<!--top_bar_title-->");
                        string prefOwner = _customPreferences.PrefOwner;

                        if (prefOwner.Equals("") || prefOwner.Equals("none"))
                        {
                            htmlFileContent = htmlFileContent.Insert(index + "<!--top_bar_title-->".Length,
                                "\n" + StringLocal.FindSpecialTag("<#>key_depositor_top_bar_title<#>\n"));
                        }
                        else
                        {
                            htmlFileContent = htmlFileContent.Insert(index + "<!--top_bar_title-->".Length,
                                "\n" + StringLocal.FindSpecialTag("<#>key_depositor_top_bar_title<#> (" + prefOwner + ")\n"));
                        }
                    }

                    // The fixed fob position dropdowns are inserted only when PrefFixedFobPosition
                    // is set; the add and edit versions differ only in ids and handler names.
                    if (_customPreferences.PrefFixedFobPosition)
                    {
                        if (htmlFileContent.Contains("<!--fixed_fob_position_add-->"))
                        {
                            string dropdownHtml =
                                "<div class=\"popupViewsContainer\"><p class=\"label\" id=\"fixedFobPositionLabelID\">" +
                                "<#>DialogKeyFobPosition<#></p></div>" +
                                "<div class=\"popupViewsContainer\">" +
                                    "<div class=\"rightCreationDropdown\">" +
                                        "<button onclick=\"addFixedFobPositionDropdown()\" class=\"rightCreationDropdownButton\" id=\"addFixedFobPositionDropdownButtonID\"></button>" +
                                        "<div id=\"addFixedFobPositionDropdownID\" class=\"rightCreationDropdown-content\"></div>" +
                                    "</div>" +
                                "</div>";

                            int index = htmlFileContent.IndexOf("<!--fixed_fob_position_add-->");
                            htmlFileContent = htmlFileContent.Insert(index + "<!--fixed_fob_position_add-->".Length,
                                "\n" + StringLocal.FindSpecialTag(dropdownHtml + "\n"));
                        }

                        if (htmlFileContent.Contains("<!--fixed_fob_position_edit-->"))
                        {
                            string dropdownHtml =
                                "<div class=\"popupViewsContainer\"><p class=\"label\" id=\"fixedFobPositionLabelID\">" +
                                "<#>DialogKeyFobPosition<#></p></div>" +
                                "<div class=\"popupViewsContainer\">" +
                                    "<div class=\"rightCreationDropdown\">" +
                                        "<button onclick=\"editFixedFobPositionDropdown()\" class=\"rightCreationDropdownButton\" id=\"editFixedFobPositionDropdownButtonID\"></button>" +
                                        "<div id=\"editFixedFobPositionDropdownID\" class=\"rightCreationDropdown-content\"></div>" +
                                    "</div>" +
                                "</div>";

                            int index = htmlFileContent.IndexOf("<!--fixed_fob_position_edit-->");
                            htmlFileContent = htmlFileContent.Insert(index + "<!--fixed_fob_position_edit-->".Length,
                                "\n" + StringLocal.FindSpecialTag(dropdownHtml + "\n"));
                        }
                    }
                }
            }
            else if (!listOfMissingFiles.Contains(htmlFileName) && !htmlFileName.Equals(""))
            {
                listOfMissingFiles.Add(htmlFileName);
            }

            //jquery
            if (System.IO.File.Exists(jqueryMinPath))
            {
                if (htmlFileContent.Contains("<!--jquery1-->"))
                {
                    int index = htmlFileContent.IndexOf("<!--jquery1-->");
                    string[] lines200 = System.IO.File.ReadAllLines(jqueryMinPath);
                    string jqueryMinFileContent = String.Join("", lines200);
                    htmlFileContent = htmlFileContent.Insert(index + "<!--jquery1-->".Length, "\n" +
                        jqueryMinFileContent);
                }
            }
            else if (!listOfMissingFiles.Contains("jquery.min.js"))
            {
                listOfMissingFiles.Add("jquery.min.js");
            }

            if (System.IO.File.Exists(jqueryEasingMinPath))
            {
                if (htmlFileContent.Contains("<!--jquery2-->"))
                {
                    int index = htmlFileContent.IndexOf("<!--jquery2-->");
                    string[] lines200 = System.IO.File.ReadAllLines(jqueryEasingMinPath);
                    string jqueryEasingMinFileContent = String.Join("", lines200);
                    htmlFileContent = htmlFileContent.Insert(index + "<!--jquery2-->".Length, "\n" +
                        jqueryEasingMinFileContent);
                }
            }
            else if (!listOfMissingFiles.Contains("jquery.easing.min.js"))
            {
                listOfMissingFiles.Add("jquery.easing.min.js");
            }

            // The script goes after <!--js-->, preceded by a var csrfToken holding a newly
            // generated token, so every build of a page replaces the token of pages served before
            // it.
            if (System.IO.File.Exists(jsPath))
            {
                if (htmlFileContent.Contains("<!--js-->"))
                {
                    string writeJsContent = "";

                    writeJsContent += "var csrfToken = \'" + generateCSRFToken() + "\';\n\n";

                    int index = htmlFileContent.IndexOf("<!--js-->");
                    string[] lines200 = System.IO.File.ReadAllLines(jsPath);

                    foreach (string line200 in lines200)
                    {
                        writeJsContent += StringLocal.FindSpecialTag(line200 + "\n");
                    }

                    htmlFileContent = htmlFileContent.Insert(index + "<!--js-->".Length, "\n" +
                        writeJsContent);
                }

                // This label is replaced at every occurrence, with Replace rather than Insert, so
                // the marker itself disappears; it is only handled when the script file exists.
                if (htmlFileContent.Contains("<!--table_dropdown_item_release_label-->"))
                {
                    string remoteRelease = "";

                    if (ControllerStates.Instance.GeneralPurpose)
                    {
                        remoteRelease = "<#>table_dropdown_item_remote_release_gp<#>";
                    }
                    else
                    {
                        remoteRelease = "<#>table_dropdown_item_remote_release<#>";
                    }

                    htmlFileContent = htmlFileContent.Replace("<!--table_dropdown_item_release_label-->", StringLocal.FindSpecialTag(remoteRelease));
                }
            }
            else if (!listOfMissingFiles.Contains(jsFileName) && !jsFileName.Equals(""))
            {
                listOfMissingFiles.Add(jsFileName);
            }

            // The stylesheet goes right after the first <style> tag, with its lines tag-resolved
            // like the HTML.
            if (System.IO.File.Exists(cssPath))
            {
                if (htmlFileContent.Contains("<style>"))
                {
                    string writeCssContent = "";
                    int index = htmlFileContent.IndexOf("<style>");
                    string[] lines200 = System.IO.File.ReadAllLines(cssPath);

                    foreach (string line200 in lines200)
                    {
                        writeCssContent += StringLocal.FindSpecialTag(line200 + "\n");
                    }

                    htmlFileContent = htmlFileContent.Insert(index + "<style>".Length, writeCssContent);
                }
            }
            else if (!listOfMissingFiles.Contains("styles.css"))
            {
                listOfMissingFiles.Add("styles.css");
            }

            // When the download step found no index, the detailed list is replaced by index.txt
            // alone, since downloadHtmlFilesFromServer fetches the other files by the names listed
            // in it.
            if (allFilesMissing)
            {
                listOfMissingFiles.Clear();
                listOfMissingFiles.Add("index.txt");
            }

            return htmlFileContent;
        }

        /// <summary>
        /// Fills the fob label, the fob popup titles and the &lt;!--fbl--&gt; and &lt;!--ftht--&gt;
        /// markers with the GeneralPurpose (_gp) text or the plain one. Each marker is kept and its
        /// text is inserted right after its first occurrence; absent markers are skipped.
        /// </summary>
        public static string replaceFobsToAssets(string htmlFileContent)
        {
            if (htmlFileContent.Contains("<!--nav_button_fob_label-->"))
            {
                string stringTag = "";
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    stringTag = "<#>nav_item_label_fobs_gp<#>";
                }
                else
                {
                    stringTag = "<#>nav_item_label_fobs<#>";
                }

                int index = htmlFileContent.IndexOf("<!--nav_button_fob_label-->");
                htmlFileContent = htmlFileContent.Insert(index + "<!--nav_button_fob_label-->".Length,
                    StringLocal.FindSpecialTag(stringTag));
            }

            if (htmlFileContent.Contains("<!--fob_edit_label-->"))
            {
                string stringTag = "";
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    stringTag = "<#>fob_gp_edit_popup_title<#>";
                }
                else
                {
                    stringTag = "<#>fob_edit_popup_title<#>";
                }

                int index = htmlFileContent.IndexOf("<!--fob_edit_label-->");
                htmlFileContent = htmlFileContent.Insert(index + "<!--fob_edit_label-->".Length,
                    StringLocal.FindSpecialTag(stringTag));
            }

            if (htmlFileContent.Contains("<!--fob_add_label-->"))
            {
                string stringTag = "";
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    stringTag = "<#>fob_gp_add_popup_title<#>";
                }
                else
                {
                    stringTag = "<#>fob_add_popup_title<#>";
                }

                int index = htmlFileContent.IndexOf("<!--fob_add_label-->");
                htmlFileContent = htmlFileContent.Insert(index + "<!--fob_add_label-->".Length,
                    StringLocal.FindSpecialTag(stringTag));
            }

            if (htmlFileContent.Contains("<!--fob_detail_label-->"))
            {
                string stringTag = "";
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    stringTag = "<#>fob_gp_detail_popup_title<#>";
                }
                else
                {
                    stringTag = "<#>fob_detail_popup_title<#>";
                }

                int index = htmlFileContent.IndexOf("<!--fob_detail_label-->");
                htmlFileContent = htmlFileContent.Insert(index + "<!--fob_detail_label-->".Length,
                    StringLocal.FindSpecialTag(stringTag));
            }

            if (htmlFileContent.Contains("<!--fbl-->"))
            {
                string stringTag = "";
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    stringTag = "<#>fobs_gp_breadcrumb_label<#>";
                }
                else
                {
                    stringTag = "<#>fobs_breadcrumb_label<#>";
                }

                int index = htmlFileContent.IndexOf("<!--fbl-->");
                htmlFileContent = htmlFileContent.Insert(index + "<!--fbl-->".Length,
                    StringLocal.FindSpecialTag(stringTag));
            }

            if (htmlFileContent.Contains("<!--ftht-->"))
            {
                string stringTag = "";
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    stringTag = "<#>fobs_gp_table_header_title<#>";
                }
                else
                {
                    stringTag = "<#>fobs_table_header_title<#>";
                }

                int index = htmlFileContent.IndexOf("<!--ftht-->");
                htmlFileContent = htmlFileContent.Insert(index + "<!--ftht-->".Length,
                    StringLocal.FindSpecialTag(stringTag));
            }

            return htmlFileContent;
        }

        /// <summary>
        /// Formats as year-month-day hour:minute:second with every field but the year padded to two
        /// digits, so month 3 becomes 03 and second 7 becomes 07.
        /// </summary>
        public static string dateToString(DateTime dt)
        {
             string dateT = dt.Year + "-" + dt.Month.ToString("D2") + "-" + dt.Day.ToString("D2") + " " +
                                dt.Hour.ToString("D2") + ":" + dt.Minute.ToString("D2") + ":" + dt.Second.ToString("D2");

             return dateT;
        }

        /// <summary>
        /// Single shared download timer; null means no periodic download is scheduled.
        /// </summary>
        public static System.Timers.Timer timer = null;
        /// <summary>
        /// Interval in milliseconds: 1800000 ms is 30 minutes.
        /// </summary>
        public static int runDownloadHtmlFilesTimerPeriod = 1800000;

        public void runDownloadHtmlFilesTimer()
        {
            // The guard keeps at most one timer alive. System.Timers.Timer repeats by default, so
            // the download runs every interval until stopDownloadHtmlFilesTimer is called.
            if (timer == null)
            {
                timer = new System.Timers.Timer();

                timer.Interval = runDownloadHtmlFilesTimerPeriod;

                timer.Elapsed += invokeMethodIfTimeElapsed;
                timer.Start();
            }
        }

        public void stopDownloadHtmlFilesTimer()
        {
            if (timer != null)
            {
                // Stopping and clearing the field lets a later missing-file response create a
                // fresh timer.
                timer.Stop();
                timer = null;
            }
        }

        public void invokeMethodIfTimeElapsed(Object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; the returned task is not awaited, so the handler
            // returns at once.
            downloadHtmlFilesFromServer(htmlPathFromExtras);
        }

        /// <summary>
        /// Brings the versioned page folder up to date from the download server. With a local
        /// index.txt, only listed files that are absent or zero bytes long are fetched. Without
        /// one, index.txt is fetched first and every file it lists is downloaded; if the server has
        /// no index, allFilesMissing is raised and nothing is fetched.
        /// </summary>
        public async Task downloadHtmlFilesFromServer(string filePath)
        {
            string htmlVersionString = htmlVersion.ToString();
            filePath = filePath + htmlVersionString;

            string developerDirectory = new Java.IO.File(filePath).ToString();

            string indexTextFilePath = System.IO.Path.Combine(developerDirectory, "index.txt");

            string serverUriIndexTXT = "https://download.vendor.example/md70/RAACA/html" + htmlVersionString + "/index.txt";

            string[] fileNames = new string[] { };

            // CreateDirectory also creates any missing parent folders.
            if (!System.IO.Directory.Exists(developerDirectory))
            {
                System.IO.Directory.CreateDirectory(developerDirectory);
            }

            if (System.IO.File.Exists(indexTextFilePath))
            {
                List<string> nonExistingFiles = new List<string>();

                fileNames = System.IO.File.ReadAllLines(indexTextFilePath);

                foreach (var fileName in fileNames)
                {
                    string htmlFilePath = filePath + "/" + fileName;

                    if (!System.IO.File.Exists(htmlFilePath))
                    {
                        nonExistingFiles.Add(fileName);
                    }
                    else
                    {
                        FileInfo indexFileInfo = new FileInfo(htmlFilePath);

                        // A file of zero bytes is treated the same as an absent one.
                        if (indexFileInfo.Length == 0)
                        {
                            nonExistingFiles.Add(fileName);
                        }
                    }
                }

                // Convert the List to an array
                string[] fileNamesArray = nonExistingFiles.ToArray();

                await DownloadMultipleFiles(fileNamesArray, developerDirectory, htmlVersionString);
            }
            else
            {
                // The HEAD check decides allFilesMissing before any download is tried.
                if (await checkIfFileExistsAtURL(serverUriIndexTXT))
                {
                    allFilesMissing = false;

                    Console.WriteLine("START DOWNLOADING index.txt");
                    using (var indexTxtWebClient = new WebClient())
                    {
                        indexTxtWebClient.DownloadProgressChanged += (s, args) =>
                        {
                            Console.WriteLine("Progress: {0}, {1} / {2}, {3}%", "index.txt", args.BytesReceived, args.TotalBytesToReceive, args.ProgressPercentage);
                        };
                        await indexTxtWebClient.DownloadFileTaskAsync(serverUriIndexTXT, indexTextFilePath);
                        fileNames = System.IO.File.ReadAllLines(indexTextFilePath);
                    }
                }
                else
                {
                    allFilesMissing = true;
                }

                // When the server had no index, fileNames is still empty, so DownloadMultipleFiles
                // returns without work.
                await DownloadMultipleFiles(fileNames, developerDirectory, htmlVersionString);
            }
        }

        /// <summary>
        /// Starts all downloads at once and waits for every one; if any fails, Task.WhenAll
        /// rethrows after the others complete. An empty array does nothing.
        /// </summary>
        private async Task DownloadMultipleFiles(string[] fileNames, string developerDirectory,
                                                string htmlVersionString)
        {
            if (fileNames.Length > 0)
            {
                // Create a task for each download operation and store them in a List
                var downloadTasks = fileNames.Select(fileName => DownloadSingleFile(fileName, developerDirectory, htmlVersionString)).ToList();

                // Use WhenAll to wait for all download tasks to complete
                await Task.WhenAll(downloadTasks);
            }
        }

        /// <summary>
        /// Downloads one listed file into the folder, overwriting a present copy. Both branches
        /// build the same URL from the version and the name, and names ending in png get an images
        /// subfolder first, which is where htmlContent looks for images/logo.png. The file is only
        /// fetched when a HEAD request answers 200.
        /// </summary>
        private async Task DownloadSingleFile(string fileName, string developerDirectory, string htmlVersionString)
        {
            string htmlFilePath = System.IO.Path.Combine(developerDirectory, fileName);

            if (System.IO.File.Exists(htmlFilePath))
            {
                string serverURI = "https://download.vendor.example/md70/RAACA/html" + htmlVersionString + "/" + fileName;

                if (fileName.EndsWith("png"))
                {
                    if (!System.IO.Directory.Exists(developerDirectory + "/images"))
                    {
                        System.IO.Directory.CreateDirectory(developerDirectory + "/images");
                    }
                }

                if (await checkIfFileExistsAtURL(serverURI))
                {
                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadProgressChanged += (s, args) =>
                        {
                            Console.WriteLine("Progress: {0}, {1} / {2}, {3}%", fileName, args.BytesReceived, args.TotalBytesToReceive, args.ProgressPercentage);
                        };
                        await wc.DownloadFileTaskAsync(serverURI, htmlFilePath);
                    }
                }
            }
            else
            {
                string serverURI = "https://download.vendor.example/md70/RAACA/html" + htmlVersionString + "/" + fileName;
                Console.WriteLine(serverURI);

                if (fileName.EndsWith("png"))
                {
                    if (!System.IO.Directory.Exists(developerDirectory + "/images"))
                    {
                        System.IO.Directory.CreateDirectory(developerDirectory + "/images");
                    }
                }

                if (await checkIfFileExistsAtURL(serverURI))
                {
                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadProgressChanged += (s, args) =>
                        {
                            Console.WriteLine("Progress: {0}, {1} / {2}, {3}%", fileName, args.BytesReceived, args.TotalBytesToReceive, args.ProgressPercentage);
                        };
                        await wc.DownloadFileTaskAsync(serverURI, htmlFilePath);
                    }
                }
            }
        }

        /// <summary>
        /// HEAD request with a five-second timeout and no redirects: true only for a direct 200. A
        /// redirect returns a 3xx status and counts as absent, and error statuses and timeouts make
        /// GetResponse throw, which also yields false.
        /// </summary>
        public async Task<bool> checkIfFileExistsAtURL(string url)
        {
            bool fileExists = false;
            HttpWebResponse response = null;

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "HEAD";
            request.KeepAlive = false;
            request.Timeout = 5000;
            request.AllowAutoRedirect = false;

            try
            {
                // GetResponse blocks, so it runs on the thread pool to keep the awaiting caller's
                // thread free.
                await Task.Run(() =>
                {
                    response = request.GetResponse() as HttpWebResponse;
                    return;
                });

                fileExists = response.StatusCode == HttpStatusCode.OK;
            }
            catch
            {
                fileExists = false;
            }
            finally
            {
                // The response is closed even when the status check or the request throws,
                // releasing the connection.
                if (response != null)
                {
                    response.Close();
                }
            }

            return fileExists;
        }

        //************************************
        //PERSONAL DEPOSIT FUNCTIONS
        //************************************

        private static String GetLocalIpAddress()
        {
            // Takes the first address DNS returns for the host name; StartWebServer builds the
            // listening URL from it.
            IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());
            String ipAddress = String.Empty;

            if (addresses != null &&
                 addresses[0] != null)
            {
                ipAddress = addresses[0].ToString();
            }
            else
            {
                ipAddress = null;
            }

            return ipAddress;
        }

        /// <summary>
        /// Writes the outcome of an asynchronous send to the console: the cancel state, then either
        /// the error or a success line.
        /// </summary>
        private static void EmailSendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                Console.WriteLine("[{0}] Send canceled.", e.UserState);
            }
            if (e.Error != null)
            {
                Console.WriteLine("[{0}] {1}", e.UserState, e.Error.ToString());
            }
            else
            {
                Console.WriteLine("Message sent.");
            }
        }

        /// <summary>
        /// Name and base64 content of the last report; shared by generatePDF and generateExcel and
        /// sent in the EXPORT_SUCCESS reply.
        /// </summary>
        public static string filename = "";
        public static string base64fileBytes = "";

        /// <summary>
        /// Writes the events as an A4 PDF into Utils.reportsFilePath, one block per event, then
        /// mails it to PrefEmailAddressTo1 or returns it in the JSON reply. generateType chooses
        /// the title: 1 report_name_credential, 2 report_name_key or its _gp form, 3
        /// report_name_box, 4 alarms_report_title; other values leave the title empty.
        /// </summary>
        public static async Task generatePDF(bool disk, bool email, List<RACSEvent> list,
            string keyName, int generateType, IHttpContext context, string report)
        {
            string dir = new Java.IO.File(Utils.reportsFilePath).ToString();
            // The stamp format yyyyMMdd HHmmss has no colons, so it never needs the stripping
            // below.
            string date = System.DateTime.Now.ToString("yyyyMMdd HHmmss");

            //write the file
            filename = report + "Report " + date + ".pdf";

            string filePathFull = System.IO.Path.Combine(dir, filename);

            // Colons and slashes, which can only come from report, are removed so the name stays a
            // single file in dir.
            filename = filename.Replace(":", string.Empty);
            filename = filename.Replace("/", string.Empty);
            string filePath = System.IO.Path.Combine(dir, filename);

            // Se recrée le fichier s'il existe déjà
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            FileStream fs = new FileStream(filePath, FileMode.Create);

            // Création du document
            Document document =
                new Document(PageSize.A4, 25, 25, 60, 60);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            // Création de l'évènement de "Page"
            TwoColumnHeaderFooter twoColumnHeaderFooter =
                    new TwoColumnHeaderFooter();

            // The page event is attached before the document is opened, so it is in place from the
            // first page on.
            writer.PageEvent = twoColumnHeaderFooter;

            string head = "";

            if (generateType == 1)
            {
                head = "[" + _customPreferences.PrefOwner + "] " + LoginActivity.apcontext.GetString(Resource.String.report_name_credential);
            }
            else if (generateType == 2)
            {
                if (!ControllerStates.Instance.GeneralPurpose)
                {
                    head = "[" + keyName + "] " + LoginActivity.apcontext.GetString(Resource.String.report_name_key);
                }
                else
                {
                    head = "[" + keyName + "] " + LoginActivity.apcontext.GetString(Resource.String.report_name_key_gp);
                }
            }
            else if (generateType == 3)
            {
                head = "[" + _customPreferences.PrefOwner + "] " + LoginActivity.apcontext.GetString(Resource.String.report_name_box);
            }
            else if (generateType == 4)
            {
                head = "[" + _customPreferences.PrefOwner + "] " + LoginActivity.apcontext.GetString(Resource.String.alarms_report_title);
            }

            twoColumnHeaderFooter.Title = head;

            // Identity-H with embedding lets the report show characters beyond the basic Latin set
            // in the chosen font.
            Font font = FontFactory.GetFont(KeyReportActivity.FONT, "Identity-H", true);

            twoColumnHeaderFooter.HeaderFont = font;


            twoColumnHeaderFooter.HeaderLeft = _customPreferences.PrefOwner;
            twoColumnHeaderFooter.HeaderRight = "1";

            document.Open();
            Paragraph sep = new Paragraph(" ");
            iTextSharp.text.pdf.draw.LineSeparator line = new iTextSharp.text.pdf.draw.LineSeparator();
            sep.Add(line);
            document.Add(sep);

            RACSDataBase database = new RACSDataBase(LoginActivity.apcontext);

            // Per event: the date, then locale, credential, key and value lines, each only when
            // present. A credential not found in the database keeps the generic user_name text,
            // and a key not found leaves the name empty.
            foreach (RACSEvent item in list)
            {
                string eventString = "";
                eventString += item.Date.ToString("dd.MM.yyyy HH:mm:ss") + "\n";
                if (item.Locale.Length > 0)
                {
                    eventString += getEventLocale(item) + "\n";
                }
                if (item.Credential > 0)
                {
                    string userName = LoginActivity.apcontext.GetString(Resource.String.user_name);
                    RACSCredential credential = database.DBGetCredential(item.Credential);

                    if (credential != null)
                    {
                        userName = credential.Name;
                    }

                    eventString += LoginActivity.apcontext.GetString(Resource.String.credential) + userName + "\n";
                }
                if (item.FobId > 0)
                {
                    string fobId = "";
                    RACSAccessDoorKeyFob fob = database.DBGetAccessDoorKeyFob(item.FobId);

                    if (fob != null)
                    {
                        fobId = fob.Name;
                    }

                    eventString += LoginActivity.apcontext.GetString(Resource.String.key_table_header_name_key) + fobId + "\n";
                }
                if (item.Value.Length > 0)
                {
                    eventString += LoginActivity.apcontext.GetString(Resource.String.value) + item.Value + "\n";
                }
                // Drops the final newline so the block does not end in a blank line; the event
                // description follows as its own paragraph, then a rule.
                if (eventString.EndsWith("\n"))
                {
                    eventString = eventString.Substring(0, eventString.Length - 1);
                }

                Font normalFont = FontFactory.GetFont(KeyReportActivity.FONT, "Identity-H", true);

                document.Add(new Paragraph(eventString, normalFont));
                document.Add(new Paragraph(EventName.getEventDesc(item.Type, LoginActivity.apcontext), normalFont));

                Paragraph line2 = new Paragraph(" ");
                iTextSharp.text.pdf.draw.LineSeparator line3 = new iTextSharp.text.pdf.draw.LineSeparator();
                line2.Add(line3);
                document.Add(line2);
            }

            // The document is closed before the writer and the stream, so iText writes out the
            // last page before the file is read for mailing or encoding.
            document.Close();
            writer.Close();
            fs.Close();

            // Mail settings come from the preferences loaded by StartWebServer; each address is
            // also used as its own display name.
            if (email)
            {
                string mailServer = _customPreferences.PrefEmailHost;
                int mailPort = _customPreferences.PrefEmailPort;
                string login = _customPreferences.PrefEmailLogin;
                string password = _customPreferences.PrefEmailPass;
                bool prefEnableSSL = _customPreferences.PrefEmailSSL;

                MimeMessage mimeMessage = new MimeMessage();
                mimeMessage.From.Add(new MailboxAddress(_customPreferences.PrefEmailAddress, _customPreferences.PrefEmailAddress));
                mimeMessage.To.Add(new MailboxAddress(_customPreferences.PrefEmailAddressTo1, _customPreferences.PrefEmailAddressTo1));

                mimeMessage.Subject = "RKD32 event report";

                var textPart = new TextPart("plain")
                {
                    Text = LoginActivity.apcontext.Resources.GetString(Resource.String.report_sent_email_body)
                };

                var attachment = new MimePart("image", "gif")
                {
                    Content = new MimeContent(System.IO.File.OpenRead(System.IO.Path.Combine(dir, filename)), ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = System.IO.Path.GetFileName(filePath)
                };

                // now create the multipart/mixed container to hold the message text and the
                // image attachment
                var multipart = new Multipart("mixed");
                multipart.Add(textPart);
                multipart.Add(attachment);

                mimeMessage.Body = multipart;

                // send email
                using (var client = new MailKit.Net.Smtp.SmtpClient())
                {
                    // A failure in connecting, authenticating or sending disconnects the client
                    // and answers EMAIL_ERROR.
                    try
                    {
                        client.ServerCertificateValidationCallback = (s, c, h, e) => MySslCertificateValidationCallback(s, c, h, e);
                        client.Connect(mailServer, mailPort, prefEnableSSL);
                        // 20000 ms gives each later operation 20 seconds; it is set after Connect,
                        // so the connection attempt uses the client's default.
                        client.Timeout = 20000;

                        client.MessageSent += OnMessageSent;

                        client.Authenticate(login, password);
                        client.ServerCertificateValidationCallback = (s, c, h, e) => MySslCertificateValidationCallback(s, c, h, e);
                        
                        await client.SendAsync(mimeMessage);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("@@@@@@@@@@@@@@@@@@@: "+e);
                        client.Disconnect(true);

                        await context.JsonResponseAsync(new FinalText<string>("EMAIL_ERROR"), default(CancellationToken), true);
                    }
                    await context.JsonResponseAsync(new FinalText<string, string, string>("EXPORT_SUCCESS", filename, base64fileBytes), default(CancellationToken), true);
                }
            }
            else if (disk)
            {
                // Disk export: the file's bytes are returned base64-encoded in the reply together
                // with its name.
                base64fileBytes = Convert.ToBase64String(System.IO.File.ReadAllBytes(filePathFull));

                await context.JsonResponseAsync(new FinalText<string, string, string>("EXPORT_SUCCESS", filename, base64fileBytes), default(CancellationToken), true);
            }
        }

        public static void OnMessageSent(object sender, MailKit.MessageSentEventArgs e)
        {
            Console.WriteLine("The message was sent!");
        }

        /// <summary>
        /// Accepts a server certificate only when validation reports SslPolicyErrors.None, meaning
        /// no chain, name or availability error.
        /// </summary>
        public static bool MySslCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
            => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        /// <summary>
        /// Builds a cell holding value as the given data type; styleIndex selects an entry of
        /// CellFormats from GenerateStylesheet, 1 for body cells and 2 for header cells.
        /// </summary>
        private static DocumentFormat.OpenXml.Spreadsheet.Cell ConstructCell(string value, CellValues dataType, uint styleIndex = 0)
        {
            return new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(value),
                DataType = new EnumValue<CellValues>(dataType),
                StyleIndex = styleIndex
            };
        }

        /// <summary>
        /// Style table for generateExcel. Cell formats refer to fonts, fills and borders by
        /// position, so reordering any list changes every cell using it. Fills 0 and 1 are the pair
        /// spreadsheet readers expect first; font 1 with fill 2 gives the header its bold white
        /// text on a solid fill, and border 1 draws thin lines on all four sides.
        /// </summary>
        private static DocumentFormat.OpenXml.Spreadsheet.Stylesheet GenerateStylesheet()
        {
            DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet = null;

            DocumentFormat.OpenXml.Spreadsheet.Fonts fonts = new DocumentFormat.OpenXml.Spreadsheet.Fonts(
                new DocumentFormat.OpenXml.Spreadsheet.Font( // Index 0 - default
                    new DocumentFormat.OpenXml.Spreadsheet.FontSize() { Val = 10 }
                ),
                new DocumentFormat.OpenXml.Spreadsheet.Font( // Index 1 - header
                    new DocumentFormat.OpenXml.Spreadsheet.FontSize() { Val = 10 },
                    new DocumentFormat.OpenXml.Spreadsheet.Bold(),
                    new DocumentFormat.OpenXml.Spreadsheet.Color() { Rgb = "FFFFFF" }
                )

            );

            DocumentFormat.OpenXml.Spreadsheet.Fills fills = new DocumentFormat.OpenXml.Spreadsheet.Fills(
                    new DocumentFormat.OpenXml.Spreadsheet.Fill(new PatternFill() { PatternType = PatternValues.None }), // Index 0 - default
                    new DocumentFormat.OpenXml.Spreadsheet.Fill(new PatternFill() { PatternType = PatternValues.Gray125 }), // Index 1 - default
                    new DocumentFormat.OpenXml.Spreadsheet.Fill(new PatternFill(new ForegroundColor { Rgb = new HexBinaryValue() { Value = "66666666" } }) // Index 2 - header
                    { PatternType = PatternValues.Solid })
            );

            DocumentFormat.OpenXml.Spreadsheet.Borders borders = new DocumentFormat.OpenXml.Spreadsheet.Borders(
                    new DocumentFormat.OpenXml.Spreadsheet.Border(), // index 0 default
                    new DocumentFormat.OpenXml.Spreadsheet.Border( // index 1 black border
                        new DocumentFormat.OpenXml.Spreadsheet.LeftBorder(new DocumentFormat.OpenXml.Spreadsheet.Color() { Auto = true }) { Style = BorderStyleValues.Thin },
                        new DocumentFormat.OpenXml.Spreadsheet.RightBorder(new DocumentFormat.OpenXml.Spreadsheet.Color() { Auto = true }) { Style = BorderStyleValues.Thin },
                        new DocumentFormat.OpenXml.Spreadsheet.TopBorder(new DocumentFormat.OpenXml.Spreadsheet.Color() { Auto = true }) { Style = BorderStyleValues.Thin },
                        new DocumentFormat.OpenXml.Spreadsheet.BottomBorder(new DocumentFormat.OpenXml.Spreadsheet.Color() { Auto = true }) { Style = BorderStyleValues.Thin },
                        new DocumentFormat.OpenXml.Spreadsheet.DiagonalBorder())
            );

            DocumentFormat.OpenXml.Spreadsheet.CellFormats cellFormats = new DocumentFormat.OpenXml.Spreadsheet.CellFormats(
                    new DocumentFormat.OpenXml.Spreadsheet.CellFormat(), // default
                    new DocumentFormat.OpenXml.Spreadsheet.CellFormat { FontId = 0, FillId = 0, BorderId = 1, ApplyBorder = true }, // body
                    new DocumentFormat.OpenXml.Spreadsheet.CellFormat { FontId = 1, FillId = 2, BorderId = 1, ApplyFill = true } // header
            );

            stylesheet = new DocumentFormat.OpenXml.Spreadsheet.Stylesheet(fonts, fills, borders, cellFormats);

            return stylesheet;
        }

        /// <summary>
        /// The events report as a spreadsheet, in the folder generatePDF writes to: a header row,
        /// then one row per event (date, place, credential, key, value, event). It is e-mailed to
        /// PrefEmailAddressTo1, or sent back as base64.
        /// </summary>
        public static async Task generateExcel(bool disk, bool email, List<RACSEvent> list, IHttpContext context, string report)
        {
            string dir = new Java.IO.File(Utils.reportsFilePath).ToString();
            // Same naming rule as generatePDF: report, then Report and a colon-free time stamp,
            // with colons and slashes stripped.
            filename = (report + "Report " + DateTime.Now.ToString("yyyyMMdd HHmmss") + ".xlsx").Replace(":", string.Empty).Replace("/", string.Empty);
            string filePath = System.IO.Path.Combine(dir, filename);
            // CreateDirectory does nothing when the folder already exists.
            System.IO.Directory.CreateDirectory(dir);
            RACSDataBase database = new RACSDataBase(LoginActivity.apcontext);
            // Shorthand for looking up a localized string by resource id.
            Func<int, string> text = id => LoginActivity.apcontext.GetString(id);

            // Disposing the package at the end of the using block writes it to filePath; the file
            // is only read after that.
            using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                workbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorkbookStylesPart>().Stylesheet = GenerateStylesheet();
                var worksheetPart = workbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
                SheetData sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);
                // The single sheet is named after report and linked to its worksheet part by
                // relationship id.
                workbookPart.Workbook.AppendChild(new Sheets()).AppendChild(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = report });

                // Header row: six localized column titles, all in style 2.
                sheetData.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Row(new[] { Resource.String.report_column_date, Resource.String.report_column_place, Resource.String.credential,
                    Resource.String.key_table_header_name_key, Resource.String.value, Resource.String.report_column_event }.Select(id => ConstructCell(text(id), CellValues.String, 2))));
                foreach (RACSEvent item in list)
                {
                    // Ids of zero or less skip the database lookup, and a record that is not found
                    // leaves its cell empty.
                    RACSCredential credential = item.Credential > 0 ? database.DBGetCredential(item.Credential) : null;
                    RACSAccessDoorKeyFob fob = item.FobId > 0 ? database.DBGetAccessDoorKeyFob(item.FobId) : null;
                    sheetData.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Row(new[] { item.Date.ToString("dd.MM.yyyy HH:mm:ss"), item.Locale.Length > 0 ? getEventLocale(item) : "",
                        credential != null ? credential.Name : "", fob != null ? fob.Name : "", item.Value, EventName.getEventDesc(item.Type, LoginActivity.apcontext) }
                        .Select(value => ConstructCell(value, CellValues.String, 1))));
                }
            }

            // Computed before either branch, so both the mail and the disk replies carry the file
            // just written.
            base64fileBytes = Convert.ToBase64String(System.IO.File.ReadAllBytes(filePath));

            if (email)
            {
                MimeMessage mimeMessage = new MimeMessage();
                mimeMessage.From.Add(new MailboxAddress(_customPreferences.PrefEmailAddress, _customPreferences.PrefEmailAddress));
                mimeMessage.To.Add(new MailboxAddress(_customPreferences.PrefEmailAddressTo1, _customPreferences.PrefEmailAddressTo1));
                mimeMessage.Subject = "RKD32 event report";
                var multipart = new Multipart("mixed");
                multipart.Add(new TextPart("plain") { Text = LoginActivity.apcontext.Resources.GetString(Resource.String.report_sent_email_body) });
                multipart.Add(new MimePart("application", "vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                {
                    Content = new MimeContent(new MemoryStream(System.IO.File.ReadAllBytes(filePath)), ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = filename
                });
                mimeMessage.Body = multipart;

                // On any send failure EMAIL_ERROR is the only reply and the method returns.
                try
                {
                    using (var client = new MailKit.Net.Smtp.SmtpClient())
                    {
                        client.ServerCertificateValidationCallback = MySslCertificateValidationCallback;
                        client.Connect(_customPreferences.PrefEmailHost, _customPreferences.PrefEmailPort, _customPreferences.PrefEmailSSL);
                        client.Timeout = 20000;
                        client.Authenticate(_customPreferences.PrefEmailLogin, _customPreferences.PrefEmailPass);
                        await client.SendAsync(mimeMessage);
                        client.Disconnect(true);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    await context.JsonResponseAsync(new FinalText<string>("EMAIL_ERROR"), default(CancellationToken), true);
                    return;
                }
            }

            // With neither flag set the file is still written, but no reply is sent here.
            if (email || disk)
            {
                await context.JsonResponseAsync(new FinalText<string, string, string>("EXPORT_SUCCESS", filename, base64fileBytes), default(CancellationToken), true);
            }
        }

        /// <summary>
        /// Numeric ids that fit a short go through FobSlotXY; anything else, such as A1 or 40000
        /// (too large for a short), is returned unchanged.
        /// </summary>
        public static string GetSlotName(string ID)
        {
            short positionValue;

            if (short.TryParse(ID, out positionValue))
            {
                return ControllerStates.Instance.FobSlotXY(positionValue);
            }
            else
            {
                return ID;
            }
        }

        /// <summary>
        /// Maps 900 to 905 onto cabinet 1 to 6 and 911 onto cabinet 0, each as the localized
        /// cabinet word plus the number; any other id gives an empty string.
        /// </summary>
        public static string GetCabinetName2(string ID)
        {
            string cabinetName = "";
            if (ID.Equals("900"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 1";
            }

            if (ID.Equals("901"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 2";
            }

            if (ID.Equals("902"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 3";
            }

            if (ID.Equals("903"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 4";
            }

            if (ID.Equals("904"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 5";
            }

            if (ID.Equals("905"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 6";
            }

            if (ID.Equals("911"))
            {
                cabinetName = LoginActivity.apcontext.Resources.GetString(Resource.String.cabinet) + " 0";
            }

            return cabinetName;
        }

        /// <summary>
        /// Every result starts with the cabinet_with_parameters text. Locales starting with 90, or
        /// equal to 911, are named by GetCabinetName2, so 903 gives cabinet 4 while 906 gives the
        /// prefix alone. Other locales become slot names outside PersonalDeposit and stay raw
        /// inside it.
        /// </summary>
        public static string getEventLocale(RACSEvent ev)
        {
            string eventLocale = "";

            if (ev.Locale.StartsWith("90") || ev.Locale.Equals("911"))
            {
                eventLocale = LoginActivity.apcontext.GetString(Resource.String.cabinet_with_parameters) + GetCabinetName2(ev.Locale);
            }
            else
            {
                if (!ControllerStates.Instance.PersonalDeposit)
                {
                    eventLocale = LoginActivity.apcontext.GetString(Resource.String.cabinet_with_parameters) + GetSlotName(ev.Locale);
                }
                else
                {
                    eventLocale = LoginActivity.apcontext.GetString(Resource.String.cabinet_with_parameters) + ev.Locale;
                }
            }
            return eventLocale;
        }

        /// <summary>
        /// In PersonalDeposit mode, replaces the numeric Locale of events in the listed Type ranges
        /// with a box name, editing the list in place. Names and ids are paired by position, only
        /// when both lists have the same length. The locale is one more than the box id, so locale
        /// 3 matches the box whose Id is 2.
        /// </summary>
        public static void displayBoxNameInLocale(List<RACSEvent> events)
        {
            if (ControllerStates.Instance.PersonalDeposit)
            {
                // Names and ids come from two separate queries and are paired by index, so both
                // must list the boxes in the same order.
                List<string> Boxes = LoginActivity._database.DBGetBoxNames();
                List<long> Ids = LoginActivity._database.DBGetBoxIds();
                List<BoxName> boxNameMap = new List<BoxName>();

                if (Boxes.Count == Ids.Count)
                {
                    for (int i = 0; i < Ids.Count; i++)
                    {
                        BoxName tempBoxNameMap = new BoxName(Ids[i], Boxes[i]);
                        boxNameMap.Add(tempBoxNameMap);
                    }
                }

                // Only events whose Type lies in one of these four ranges are rewritten; others
                // keep their locale.
                for (int i = 0; i < events.Count; i++)
                    if ((events[i].Type >= 45 && events[i].Type <= 49) ||
                        (events[i].Type >= 57 && events[i].Type <= 62) ||
                        (events[i].Type >= 72 && events[i].Type <= 78) ||
                        (events[i].Type >= 84 && events[i].Type <= 90))
                    {
                        if (Boxes.Count == Ids.Count)
                        {
                            int val;
                            if (int.TryParse(events[i].Locale, out val))
                            {
                                foreach (BoxName element in boxNameMap)
                                {
                                    if ((element.Id + 1) == val)
                                    {
                                        // There is no break, so if several boxes match, the last
                                        // one in the list wins.
                                        events[i].Locale = element.Name;
                                    }
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// True when any character is a control character below 32, which includes tab, CR and LF;
        /// an empty string gives false.
        /// </summary>
        public static bool ContainsWrongCharacter(string input)
        {
            return input.Any(c => c < 32);
        }

        /// <summary>
        /// The text of a new GUID, UTF-8 encoded then base64-encoded, becomes the current token;
        /// each call replaces the previous one, which then stops matching.
        /// </summary>
        public static string generateCSRFToken()
        {
            Guid g = Guid.NewGuid();
            string aToken = g.ToString();

            return PrefCsrfToken = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(aToken));
        }

        /// <summary>
        /// Reverses the base64 step of generateCSRFToken; Convert.FromBase64String throws for input
        /// that is not valid base64.
        /// </summary>
        public static string decodeCSRFToken(string token)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(token);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Both the stored token and the first X-CSRF-TOKEN header value are decoded and compared
        /// as GUID text. On a match the current token is echoed in the response header.
        /// </summary>
        public static bool compareTokens(IHttpContext context)
        {
            string csrfToken = decodeCSRFToken(PrefCsrfToken);
            string httpHeader = decodeCSRFToken(context.Request.Headers.GetValues("X-CSRF-TOKEN").FirstOrDefault());

            if (httpHeader != null && httpHeader.Equals(csrfToken))
            {
                setTokenToHeader(context);

                return true;
            }

            return false;
        }

        public static void setTokenToHeader(IHttpContext context)
        {
            context.Response.Headers.Add("X-CSRF-TOKEN", PrefCsrfToken);
        }

        /// <summary>
        /// Replies with the session_expired_longer_than_x_min text wrapped in MessageText and
        /// FinalText.
        /// </summary>
        public static async Task setUnauthMessage(IHttpContext context)
        {
            string unAuthMessage = LoginActivity.apcontext.Resources.GetString(Resource.String.session_expired_longer_than_x_min);
            await context.JsonResponseAsync(new FinalText<MessageText<string>>(new MessageText<string>(unAuthMessage)), default(CancellationToken), true);
        }

        /// <summary>
        /// A session is valid only if webServerLogin is set and the caller's address equals
        /// webServerClientIp. With WWWtimeout 0, WWWlogout must also be false. Otherwise it is
        /// valid while fewer than WWWtimeout minutes have passed since webServerLoginTime, or while
        /// WWWlogout is false; with WWWtimeout 10 and a login 12 minutes ago, it passes only if
        /// WWWlogout is false.
        /// </summary>
        public static bool shouldNavigateToHTML(IPAddress ipAddress)
        {
            // Fractional minutes since the login or the last authorized office-mode toggle.
            double minutes = (DateTime.Now - LoginActivity.webServerLoginTime).TotalMinutes;
            if (ControllerStates.Instance.WWWtimeout == 0) // jeżeli wybrano brak sesji
            {
                return ((LoginActivity.webServerLogin == true &&
                        ControllerStates.Instance.WWWlogout == false &&
                        ipAddress.Equals(LoginActivity.webServerClientIp))); //dostęp przez www bez limitu czasowego
            }
            else
            {
                return ((LoginActivity.webServerLogin == true
                          && minutes < ControllerStates.Instance.WWWtimeout
                          && ipAddress.Equals(LoginActivity.webServerClientIp)) || //last login IP is same as now IP to access
                          (LoginActivity.webServerLogin == true &&
                            ControllerStates.Instance.WWWlogout == false &&
                            ipAddress.Equals(LoginActivity.webServerClientIp)));
            }
        }

        /// <summary>
        /// Runs once a second from the timer set up in OnStartCommand: applies office mode, then
        /// restarts the server if a reconnect was requested. The flag is cleared before the restart
        /// so the next tick does not restart it again.
        /// </summary>
        public void OneSecondTimerCallback(Object state)
        {
            ControllerStates.Instance.WebOfficeMode();
            if (ControllerStates.Instance.WebServiceReconnect)
            {
                ControllerStates.Instance.WebServiceReconnect = false;

                WebServiceReconnect();
            }
        }

        /// <summary>
        /// Marks the service as disconnected and disposes the server; a failure while stopping is
        /// logged and the server is started anyway, which sets WebServiceConnected back to true.
        /// </summary>
        private void WebServiceReconnect()
        {
            Console.WriteLine("-- ", "" + DateTime.Now.ToString("HH:mm:ss") + " WebServiceReconnect");

            try
            {
                ControllerStates.Instance.WebServiceConnected = (false);

                StopWebServer();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            StartWebServer();
        }

        /// <summary>
        /// Disposes the current server; the field keeps the disposed object until StartWebServer
        /// replaces it.
        /// </summary>
        public void StopWebServer()
        {
            if (_server != null)
            {
                _server.Dispose();
            }
        }

        /// <summary>
        /// Must run before the static page and report helpers, which read _customPreferences. It
        /// reloads the preferences, binds to the local IP and configured port with regex routing,
        /// registers the session, static file and API modules, starts a file download check without
        /// awaiting it, and runs the server on a background task.
        /// </summary>
        public void StartWebServer()
        {
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(LoginActivity.apcontext));

            string prefwwwPort = _customPreferences.PrefwwwPort.ToString();
            Url = "http://" + GetLocalIpAddress() + ":" + prefwwwPort + "/";

            _server = new WebServer(Url, Unosquare.Labs.EmbedIO.Constants.RoutingStrategy.Regex);

            _server.RegisterModule(new LocalSessionModule());
            // Files under /sdcard are served from a RAM cache without gzip, with .html as the
            // default extension.
            _server.RegisterModule(new StaticFilesModule(_filePath));
            _server.Module<StaticFilesModule>().UseRamCache = true;
            _server.Module<StaticFilesModule>().DefaultExtension = ".html";
            _server.Module<StaticFilesModule>().UseGzip = false;

            _server.RegisterModule(new WebApiModule());
            _server.Module<WebApiModule>().RegisterController<WebLoginController>();
            _server.Module<WebApiModule>().RegisterController<WebStartController>();
            _server.Module<WebApiModule>().RegisterController<WebBoxServiceController>();
            _server.Module<WebApiModule>().RegisterController<WebBoxGroupsController>();
            _server.Module<WebApiModule>().RegisterController<WebKeysController>();
            _server.Module<WebApiModule>().RegisterController<WebLogoutController>();
            _server.Module<WebApiModule>().RegisterController<WebSchedulesController>();
            _server.Module<WebApiModule>().RegisterController<WebRightsController>();
            _server.Module<WebApiModule>().RegisterController<WebFactorsController>();
            _server.Module<WebApiModule>().RegisterController<WebUsersController>();
            _server.Module<WebApiModule>().RegisterController<WebEventsController>();
            _server.Module<WebApiModule>().RegisterController<WebReportKeysFobsController>();
            _server.Module<WebApiModule>().RegisterController<WebReportUsersController>();
            _server.Module<WebApiModule>().RegisterController<WebReportBoxesController>();
            _server.Module<WebApiModule>().RegisterController<WebConfigurationController>();
            _server.Module<WebApiModule>().RegisterController<WebAlarmsController>();
            _server.Module<WebApiModule>().RegisterController<WebReservationsController>();
            _server.Module<WebApiModule>().RegisterController<WebKeyStatusController>();
            _server.Module<WebApiModule>().RegisterController<ConfigController>();
            _server.Module<WebApiModule>().RegisterController<ScheduleRangeController>();
            _server.Module<WebApiModule>().RegisterController<ReservationController>();
            _server.Module<WebApiModule>().RegisterController<EventController>();
            _server.Module<WebApiModule>().RegisterController<LoginController>();
            _server.Module<WebApiModule>().RegisterController<LogoutController>();
            _server.Module<WebApiModule>().RegisterController<CommandController>();
            _server.Module<WebApiModule>().RegisterController<UserController>();
            _server.Module<WebApiModule>().RegisterController<RightController>();
            _server.Module<WebApiModule>().RegisterController<FactorController>();
            _server.Module<WebApiModule>().RegisterController<CredentialController>();
            _server.Module<WebApiModule>().RegisterController<RuleController>();
            _server.Module<WebApiModule>().RegisterController<ScheduleController>();
            _server.Module<WebApiModule>().RegisterController<KeyFobController>();
            _server.Module<WebApiModule>().RegisterController<PeopleController>();

            // Not awaited: absent page files are fetched in the background while the server
            // starts.
            downloadHtmlFilesFromServer(htmlPathFromExtras);

            // The server runs on its own task; once the RunAsync task completes, a GET goes to
            // PrefwwwCheckAddress on port 8888 and its body is logged, with any failure ignored.
            Task.Factory.StartNew(async () =>
            {
                Console.WriteLine("Starting Server");
                await _server.RunAsync();

                HttpClientHandler handler = new HttpClientHandler();
                handler.AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip;
                using (var client = new HttpClient(handler))
                {
                    try
                    {
                        client.BaseAddress = new Uri("http://" + _customPreferences.PrefwwwCheckAddress + ":8888/api/fobs/");
                        HttpResponseMessage response = client.GetAsync("answers?order=desc&sort=activity&site=stackoverflow").Result;
                        response.EnsureSuccessStatusCode();

                        string result = response.Content.ReadAsStringAsync().Result;
                        Console.WriteLine("Result: " + result);
                    }
                    catch
                    {

                    }
                }
            });
            
            // Set as soon as the task is scheduled, not when the server is confirmed to be
            // listening.
            ControllerStates.Instance.WebServiceConnected = true;
        }

        /// <summary>
        /// Flips the persisted office-mode preference and returns the new value.
        /// </summary>
        public bool toggleOfficeState()
        {
            _customPreferences.PrefOfficeMode = !_customPreferences.PrefOfficeMode;

            return _customPreferences.PrefOfficeMode;
        }

        /// <summary>
        /// Preferences shared by all static helpers; assigned in StartWebServer, so null until the
        /// server has started once.
        /// </summary>
        public static CustomPreferences _customPreferences;

        /// <summary>
        /// With PrefRACS5Enable off this always returns true; otherwise a service.txt must exist
        /// either on the USB storage path, chosen by Utils.ismd70, or in /sdcard.
        /// </summary>
        public static bool checkServiceFile()
        {
            if (!_customPreferences.PrefRACS5Enable)
            {
                return true;
            }

            var pathToStorageFolder = System.IO.Path.Combine(Utils.ismd70 ? "/storage/usbdisk" : "/mnt/usb_storage/USB_DISK0/udisk0", "service.txt");
            var pathToSdCardFolder = System.IO.Path.Combine(@"/sdcard", "service.txt");

            if (!System.IO.File.Exists(pathToStorageFolder) && !System.IO.File.Exists(pathToSdCardFolder))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts the one-second timer, first tick after one second, takes the page folder from the
        /// intent, starts the server and returns Sticky so Android recreates the service after
        /// killing it.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            _oneSecondTimer = new System.Threading.Timer(OneSecondTimerCallback);
            _oneSecondTimer.Change(1000, 1000);

            // When extras exist but lack htmlFilePath, GetStringExtra yields null and the page
            // folder becomes the version number alone.
            if (intent.Extras != null)
            {
                htmlPathFromExtras = intent.GetStringExtra("htmlFilePath");
            }

            StartWebServer();

            return StartCommandResult.Sticky;
        }

        /// <summary>
        /// Returning null means no client can bind; the service is only ever started.
        /// </summary>
        public override IBinder OnBind(Android.Content.Intent intent)
        {
            return null;
        }
        
        /// <summary>
        /// Held in a field so the timer stays referenced, and keeps firing, for as long as the
        /// service lives.
        /// </summary>
        private System.Threading.Timer _oneSecondTimer;
    }
}
