/*
 * Client for a JSON web API used by the CAD exporter: it keeps a session token under a per-user
 * registry key, sends it as a cookie, uploads drawings and downloads project blocks.
 * ValidateSession reloads the stored token and checks it with the server, Login gets and stores a
 * new one, and Logout clears it. SetToken writes into the cookie container shared with the
 * HttpClient, so later requests carry whatever token was set last. Every call blocks on its async
 * result, and SubmitDrawings keeps its outcome for GetLastResult.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Windows.Forms;

namespace CadExporter
{
    class SolmenoApi
    {
        private const string TOKEN_REGISTRY_KEY = "USER_SESSION_TOKEN";

        private Uri baseAddress;

        private CookieContainer cookieContainer;
        private JsonMediaTypeFormatter formatter;
        private HttpClient client;

        private string token;
        private ImportResult lastResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolmenoApi"/> class.
        /// </summary>
        /// <param name="url">The base address of the WebAPI server.</param>
        public SolmenoApi(string url)
        {
            baseAddress = new Uri(url + (url.EndsWith("/") ? "" : "/"));
            cookieContainer = new CookieContainer();

            client = new HttpClient(new HttpClientHandler { CookieContainer = cookieContainer }) { BaseAddress = baseAddress };
            formatter = new JsonMediaTypeFormatter();
            // Outgoing JSON uses camel-case names, e.g. Username is sent as "username"; responses
            // read with this formatter use the same settings.
            formatter.SerializerSettings = new Newtonsoft.Json.JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };
        }

        public void ValidateSession()
        {
            using var registry = GetRegistry();
            // A missing value defaults to "", so IsAuthenticated is false and no request is made.
            token = registry.GetValue(TOKEN_REGISTRY_KEY, "").ToString();
            if (IsAuthenticated())
            {
                //ověřím jestli token nevypršel
                var authResponse = client.GetAsync("api/session/" + token).Result;
                var session = authResponse.Content.ReadAsAsync<Session>().Result;
                // A null session body is taken to mean the token is no longer valid, so it is
                // cleared both in memory and in the registry.
                if (session == null)
                {
                    token = null;
                    registry.SetValue(TOKEN_REGISTRY_KEY, "");
                }
                else
                {
                    SetToken();
                }
            }
        }

        public void Login(string username, string password)
        {
            var authResponse = client.PostAsync("api/login/username", new Credentials() { Username = username, Password = password }, formatter).Result;
            if (authResponse.IsSuccessStatusCode)
            {
                var result = authResponse.Content.ReadAsAsync<AuthenticationResult>().Result;
                // A success status without a token clears any stored token through Logout; a
                // failed status leaves the current token and registry untouched.
                if (result.Session != null && result.Session.Token != null)
                {
                    token = result.Session.Token;
                    using RegistryKey registry = GetRegistry();
                    registry.SetValue(TOKEN_REGISTRY_KEY, token);
                    SetToken();
                }
                else
                {
                    Logout();
                }
            }
        }

        private void SetToken()
        {
            // The cookie is bound to the base address, so it is sent with every request under it;
            // Logout calls this with an empty value.
            cookieContainer.Add(baseAddress, new Cookie("securityToken", token));
        }

        public RegistryKey GetRegistry()
        {
            // CreateSubKey opens the key, or creates it if absent, writable under the current
            // user; callers dispose it.
            return Registry.CurrentUser.CreateSubKey(GoodsRepository.REGISTRY_KEY);
        }

        public void SubmitDrawings(List<Drawing> drawings)
        {
            // All file contents are read into the drawings first and the whole list goes in one
            // request; the PDF bytes are serialized by Json.NET as a base64 string.
            foreach(var d in drawings)
            {
                if(d.PdfPath != null)
                    d.PdfBase64 = File.ReadAllBytes(d.PdfPath);

                foreach (var df in d.DrawingFiles)
                    df.LoadContent();
            }

            var messageResult = client.PostAsync("api/cad/drawings-import", drawings, formatter).Result;
            if (messageResult.IsSuccessStatusCode)
            {
                lastResult = messageResult.Content.ReadAsAsync<ImportResult>(new List<MediaTypeFormatter>() { formatter }).Result;
                // Success is set here after parsing rather than taken from the response.
                lastResult.Success = true;
            }
            else
            {
                lastResult = new ImportResult();
                // On failure only the message is filled, e.g. the status code followed by the raw
                // response body; counts stay zero and Success false.
                lastResult.Message = messageResult.StatusCode + " " + messageResult.Content.ReadAsStringAsync().Result;
            }
        }

        public List<ProjectBlock> DownloadProjects()
        {
            var messageResult = client.GetAsync("api/cad/project-blocks").Result;
            if(messageResult.IsSuccessStatusCode)
            {
                var list = messageResult.Content.ReadAsAsync<List<ProjectBlock>>(new List<MediaTypeFormatter>() { formatter }).Result;
                // Blocks with a null Id come first, the rest ascend by Id, e.g. Ids 3, null, 1
                // become null, 1, 3.
                list.Sort((a, b) => a.Id == null ? (b.Id == null ? 0 : -1) : b.Id == null ? 1 : a.Id.Value.CompareTo(b.Id));
                return list;
            }
            else
            {
                // The user sees the error here, and the empty list returned means callers cannot
                // tell a failure from having no projects.
                MessageBox.Show("Projekty nemohly být staženy. " + messageResult.StatusCode + ":" + messageResult.Content.ReadAsStringAsync().Result , "Připojení k solmeno selhalo");
                return new List<ProjectBlock>();
            }
        }

        public ImportResult GetLastResult()
        {
            // Null until SubmitDrawings has run once.
            return lastResult;
        }

        #region Auth

        public bool IsAuthenticated()
        {
            return !String.IsNullOrEmpty(token);
        }

        public void Logout()
        {
            token = "";
            using RegistryKey registry = GetRegistry();
            registry.SetValue(TOKEN_REGISTRY_KEY, token);
            SetToken();
        }

        #endregion
    }

    internal class Credentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    internal class AuthenticationResult
    {
        public Session Session { get; set; }
    }

    internal class Session
    {
        public string ID { get; set; }
        public string Token { get; set; }
        public string PersonId { get; set; }
    }
    internal class ImportResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int Created { get; set; }
        public int Updated { get; set; }
        public int NotChanged { get; set; }
        public List<string> UnknownComponents { get; set; }
    }
}
