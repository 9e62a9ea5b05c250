/*
 * Client for a web leaderboard built on Unity coroutines. Public overrides forward to private
 * helpers that either set the action and parameters fields and start GetQuery, or build a form for
 * PostQuery or UpLoadFile. Each coroutine stores the raw reply in the static serverDataString and
 * then invokes a callback. That callback parses the reply with ParsePlayerXML, ParseBoolResultXML
 * or ParseIntResultXML and reports to the caller, passing the error flag before the result.
 * Pictures travel as unpadded base64url text through Encode and Decode, and LBItemData holds one
 * parsed player row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using Mirelix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


namespace Mirelix 
	{
		public class WebLeaderBoard : LeaderBoard 
		{
            /// <summary>
            /// Both are written just before StartCoroutine(GetQuery(...)). StartCoroutine runs the
            /// coroutine up to its first yield at once, so the URL is built from these values
            /// before any later call can overwrite them.
            /// </summary>
            private string action;
            private string parameters;
            /// <summary>
            /// Shared by every request. Each coroutine assigns it and calls its completion callback
            /// in the same step with no yield between, so the callback always reads its own reply.
            /// </summary>
            private static string serverDataString;
            public static WebLeaderBoard Instance;

            /// <summary>
            /// These script names are appended to mainFolder with no separator added, so mainFolder
            /// needs its trailing slash.
            /// </summary>
            public string leaderBoardScript = "index.php";
            public string uploadScript = "file_upload.php";
            public string mainFolder = "http://www.leaderboard-host.example/score/";
            public Sprite defaultSprite;
            /// <summary>
            /// Holds the last parsed player list keyed by social ID. Every GetTopData reply
            /// replaces it, and it is null after a failed parse.
            /// </summary>
            private Dictionary<string, LBItemData> leaderBoardData;

            /// <summary>
            /// Keeps one instance: a later copy destroys its own GameObject. Unity's bool check
            /// treats a destroyed previous Instance as absent, so a new copy can take over.
            /// </summary>
            void Awake()
            {
                if (Instance)    
                {
                    Destroy(gameObject);
                    return;
                }

                Instance = this;
            }

            /// <summary>
            /// Builds a GET URL from the shared action and parameters and waits for the WWW
            /// request. It then stores the UTF-8 body in serverDataString and runs the optional
            /// callback.
            /// </summary>
            IEnumerator GetQuery(Action completeCallBack)
            {
                // Parameters already begin with '&', e.g. action dbcount with empty parameters
                // gives mainFolder + leaderBoardScript + "?action=dbcount".
                string getUrl = mainFolder + leaderBoardScript + "?action=" + action + parameters;
                WWW www = new WWW(getUrl);
                
                yield return www;
                // The body is decoded whatever the outcome of the request; an empty or non-XML
                // body is later reported as an error by the parser.
                serverDataString = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
                www.Dispose();
                if (completeCallBack != null) completeCallBack(); 
            }

            /// <summary>
            /// Sends a save-player form by POST. Scores are joined with commas and score goes as a
            /// numeric field. The picture is base64url-encoded by Encode and attached as ASCII text
            /// in a file part named after socID; it must be non-null, since Convert.ToBase64String
            /// throws on null.
            /// </summary>
            IEnumerator PostQuery(string socID, string firstName, string lastName, List<int> scores, int score, byte[] picture, Action completeCallBack)
            {
                WWWForm form = new WWWForm();
                form.AddField("action", "saveplf");
                form.AddField("firstname", firstName);
                form.AddField("lastname", lastName);
                form.AddField("socid", socID);
                form.AddField("scores", scores.TOString(","));
                form.AddField("score", score);
                form.AddBinaryData("file", Encoding.ASCII.GetBytes(Encode(picture)), socID + ".txt", "text / plain");

                // Posts to the same script GetQuery uses, with the action carried as a form field
                // instead of in the query string.
                UnityWebRequest download = UnityWebRequest.Post(mainFolder + leaderBoardScript, form);
                yield return download.SendWebRequest();
                // The reply body is kept on both branches, so a server error message still reaches
                // ParseBoolResultXML.
                if (download.isNetworkError || download.isHttpError)
                {
                    print("Error downloading: " + download.error);
                    serverDataString = download.downloadHandler.text;
                }
                else
                {
                    serverDataString = download.downloadHandler.text;
                }
                download.Dispose();
                if (completeCallBack != null) completeCallBack();
            }

            /// <summary>
            /// Posts one file in a multipart form field named file and stores the reply text the
            /// same way PostQuery does, whether or not the request failed.
            /// </summary>
            IEnumerator UpLoadFile(string urlUpload, string fileName, string mimeType, byte[] bytes, Action completeCallBack)
            {
                WWWForm form = new WWWForm();
                form.AddBinaryData("file", bytes, fileName, mimeType);
                UnityWebRequest download = UnityWebRequest.Post(urlUpload, form);

                yield return download.SendWebRequest();
                if (download.isNetworkError || download.isHttpError)
                {
                    print("Error downloading: " + download.error);
                    serverDataString = download.downloadHandler.text;
                }
                else
                {
                    serverDataString = download.downloadHandler.text;
                }
                download.Dispose();

                if (completeCallBack != null) completeCallBack();
            }

            /// <summary>
            /// Reports (false, null) on a network or HTTP error and (true, texture) otherwise; the
            /// request is disposed only after the callback returns.
            /// </summary>
            IEnumerator GetTexture(string textureUrl, Action<bool, Texture> completeCallBack)
            {
                UnityWebRequest www = UnityWebRequestTexture.GetTexture(textureUrl);
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    if (completeCallBack != null) completeCallBack(false, null);
                }
                else
                {
                    Texture myTexture = DownloadHandlerTexture.GetContent(www);
                    if (completeCallBack != null) completeCallBack(true, myTexture);
                }
                www.Dispose();
            }

            public override void GetTopRated(int count, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
            {
                GetTopData(count, levela, levelb, levelc, completeCallBack);
            }

            public override void GetScores(int count, List<string> socIDs, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
            {
                GetTopData(count, socIDs, levela, levelb, levelc, completeCallBack);
            }

            public override void GetScores(int count, List<SocialFriend> socIDs, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
            {
                // Converts the friends with ToIDs and then follows the same path as the
                // string-list overload.
                GetTopData(count, socIDs.ToIDs(), levela, levelb, levelc, completeCallBack);
            }

            public override void SavePlayerForm(string socID, string firstName, string secondName, List<int> scores, int score, byte[] picture, Action<bool, bool> completeCallBack)
            {
                SaveDataForm(socID, firstName, secondName, scores, score, picture, completeCallBack);
            }

            public override void RecordsCount(Action<bool, int> completeCallBack)
            {
                Count(completeCallBack);
            }

            #region Utils
            /// <summary>
            /// Uploads the HTML first and the PNG only if the HTML upload succeeded; both go to
            /// mainFolder + uploadScript. The callback gets true only when both replies parse as
            /// result 1 with no error. It gets false after the first failure, and the image is then
            /// never sent.
            /// </summary>
            public override void UploadLink(string htmlData, Texture2D image, string imageFileName, string htmlFileName, Action<bool> completeCallBack)
            {
                //Upload HTML
                UploadHTML(mainFolder + uploadScript, htmlFileName, htmlData, (bool err, bool res) => 
                {
                    if (res && !err)
                    {
                        UploadPng(mainFolder + uploadScript, imageFileName, image, (bool herr, bool hres) => 
                        {
                            if (hres && !herr)
                            {
                                if (completeCallBack != null) completeCallBack(true);
                            }
                            else
                            {
                                if (completeCallBack != null) completeCallBack(false);
                            }
                        });
                    }
                    else
                    {
                        if (completeCallBack != null) completeCallBack(false);
                    }
                });
            }

            public override void GetPngFromServer(string imageUrl, Action<bool, Texture> completeCallBack)
            {
                GetPng(imageUrl, completeCallBack);
            }
            #endregion

            #region Specific methods

            /// <summary>
            /// Fetches the top count players for three levels. Each level number is sent with an
            /// 'l' prefix, e.g. levela 3 becomes &amp;levela=l3.
            /// </summary>
            private void GetTopData(int count, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
            {
                action = "dbtoxml";
                parameters = "&pcount=" + count + "&levela=l" + levela + "&levelb=l" + levelb + "&levelc=l" + levelc;
                StartCoroutine(GetQuery(() =>
                {
                    
                    ParsePlayerXML(serverDataString, out leaderBoardData);
                    // A null dictionary means an empty, malformed or error reply; the caller then
                    // receives null.
                    if (leaderBoardData == null)
                    {
                        completeCallBack(null); return;
                    }

                    Dictionary<string, SocialFriend> res = new Dictionary<string, SocialFriend>(leaderBoardData.Count);
                    LBItemData itemData;
                    foreach (var kv in leaderBoardData)
                    {
                        itemData = kv.Value;
                        // Top-rated rows pass false and the decoded picture. Decode throws if a
                        // picture string's length modulo 4 is 1.
                        res.Add(kv.Key, new SocialFriend(itemData.socId, itemData.firstName, itemData.lastName, itemData.scores, false, Decode(itemData.picture) ));
                    }

                    if (completeCallBack != null) completeCallBack(res);
                }));
            }

            /// <summary>
            /// Same request shape as the top-rated overload, but with action getsocs and the IDs
            /// joined so that each is followed by one space, e.g. IDs a and b give socids=a b
            /// followed by a space.
            /// </summary>
            private void GetTopData(int count, List<string> socIDs, int levela, int levelb, int levelc, Action<Dictionary<string, SocialFriend>> completeCallBack)
            {
                Debug.Log("mycount" + count);
                Debug.Log("myLevela" + levela);
                string ids = string.Empty;
                for(int i = 0; i < socIDs.Count; i++)
                {
                    ids += socIDs[i];
                    ids += " ";
                }

                action = "getsocs";
                parameters = "&socids="+ids+"&pcount=" + count + "&levela=l" + levela + "&levelb=l" + levelb + "&levelc=l" + levelc;
                StartCoroutine(GetQuery(() =>
                {
                    ParsePlayerXML(serverDataString, out leaderBoardData);
                    if (leaderBoardData == null)
                    {
                        completeCallBack(null); return;
                    }

                    Dictionary<string, SocialFriend> res = new Dictionary<string, SocialFriend>(leaderBoardData.Count);
                    LBItemData itemData;
                    foreach (var kv in leaderBoardData)
                    {
                        itemData = kv.Value;
                        // Friend rows pass true and no picture, unlike the top-rated path, which
                        // decodes the picture.
                        res.Add(kv.Key, new SocialFriend(itemData.socId, itemData.firstName, itemData.lastName, itemData.scores, true, null));
                    }

                    if (completeCallBack != null) completeCallBack(res);
                }));
            }

            /// <summary>
            /// Sends dbreset with empty parameters. GetQuery gets no callback here, so the reply is
            /// stored but never parsed.
            /// </summary>
            private void ResetAction( Action completeCallBack)
            {
                action =  "dbreset";
                parameters = string.Empty;
                StartCoroutine(GetQuery(null));
            }

            #region Save Player Form & Picture

            private void SaveDataForm(string socID, string firstName, string lastName, List<int> scores, int score, byte[] picture, Action<bool, bool> completeCallBack)
            {
                bool res;
                bool err;
                // When the scores list is null or empty, a list of two zeros is sent instead.
                List<int> sc = scores.IsNullOrEmpty() ? new List<int>() { 0, 0} : scores;
                StartCoroutine(PostQuery(socID, firstName, lastName, sc, score, picture, ()=> 
                {
                    ParseBoolResultXML(serverDataString, out res, out err);
                    if (completeCallBack != null) completeCallBack(err, res);
                }));
            }
            #endregion

            /// <summary>
            /// Passes the callback straight to GetQuery, so the caller learns when the reply
            /// arrives but receives no parsed result.
            /// </summary>
            private void DeleteBySocId(string socID, Action completeCallBack)
            {
                action = "delplsid";
                parameters = "&socid=" + socID;
                StartCoroutine(GetQuery(completeCallBack));
            }

            /// <summary>
            /// Reports (err, count). On any parse failure count is 0 and err is true.
            /// </summary>
            private void Count (Action<bool,int> completeCallBack)
            {
                int count;
                bool err;
                action = "dbcount";
                parameters = string.Empty;
                StartCoroutine(GetQuery(()=> 
                {
                    ParseIntResultXML(serverDataString, out count, out err);
                    if (completeCallBack != null) completeCallBack(err, count);
                }));
            }

            /// <summary>
            /// Sends createscoretable with no parameters and reports (err, res) from the boolean
            /// reply.
            /// </summary>
            public void CreateTable (Action<bool, bool> completeCallBack)
            {
                bool res;
                bool err;

                action = "createscoretable";
                parameters = string.Empty;
                StartCoroutine(GetQuery(() =>
                {
                    ParseBoolResultXML(serverDataString, out res, out err);
                    if (completeCallBack != null) completeCallBack(err, res);
                }));
            }

            /// <summary>
            /// count defaults to 10, which is sent as &amp;pcount=10.
            /// </summary>
            public void AddRandomRecords (Action<bool, bool> completeCallBack, int count = 10)
            {
                bool res;
                bool err;

                action = "fillrand";
                parameters = "&pcount=" + count;
                StartCoroutine(GetQuery(() =>
                {
                    ParseBoolResultXML(serverDataString, out res, out err);
                    if (completeCallBack != null) completeCallBack(err, res);
                }));
            }



            #region Upload html and PNG

            /// <summary>
            /// Encodes the texture with EncodeToPNG and uploads it as image/png; the (error,
            /// result) pair comes from ParseBoolResultXML on the reply.
            /// </summary>
            private void UploadPng(string pURL, string fileName, Texture2D texture, Action<bool, bool> completeCallBack)
            {
                bool result, errorData;
                StartCoroutine(UpLoadFile(pURL, fileName, "image/png", texture.EncodeToPNG(), () => 
                {
                    ParseBoolResultXML(serverDataString, out result, out errorData);
                    if (completeCallBack != null) completeCallBack(errorData, result);
                }));
            }

            private void UploadHTML(string pURL, string fileName, string htmlData, Action<bool, bool> completeCallBack)
            {
                bool result, errorData;
                // The HTML string is sent as UTF-8 bytes with MIME type text/html.
                StartCoroutine(UpLoadFile(pURL, fileName, "text/html", Encoding.UTF8.GetBytes(htmlData), () => 
                {
                    ParseBoolResultXML(serverDataString, out result, out errorData);
                    if (completeCallBack != null) completeCallBack(errorData, result);
                }));
            }

            private  void GetPng(string textureUrl, Action<bool, Texture> completeCallBack)
            {
                StartCoroutine(GetTexture(textureUrl, completeCallBack));
            }
            #endregion

            /// <summary>
            /// Fills serverData with one LBItemData per player element, keyed by socid. It leaves
            /// serverData null when the answer is empty, is not well-formed XML, or carries error
            /// text. A valid reply with no players gives an empty dictionary rather than null.
            /// </summary>
            public void ParsePlayerXML(string answer, out Dictionary<string, LBItemData> serverData)
            {
                serverData = null;
                if (string.IsNullOrEmpty(answer))
                {
                    Debug.Log("Leader board error : empty response. ");
                    return;
                }

                XmlDocument readingDoc = new XmlDocument();
                // With no resolver, external resources referenced by the reply, such as a DTD, are
                // not fetched.
                readingDoc.XmlResolver = null;
                try
                {
                    readingDoc.LoadXml(answer);
                }
                catch (XmlException e)
                {
                    Debug.Log("Leader board error : " + e.Message);
                    return;
                }
                // Only the first error element is checked, and its text must be empty for the
                // reply to count as valid.
                XmlNodeList parentNodes = readingDoc.GetElementsByTagName("error");

                XmlNode x = parentNodes.Item(0);
                // An answer without an error element (an HTML page) is not a leaderboard answer.
                string er = x == null ? answer : x.InnerText;
                if (!string.IsNullOrEmpty(er))
                {
                    Debug.Log("leader board error: " + er);
                    return;
                }

                XmlNodeList nodes = readingDoc.GetElementsByTagName("player");
                List<Dictionary<string, string>> players = new List<Dictionary<string, string>>();
                Dictionary<string, string> player;

                foreach (XmlNode node in nodes)
                {
                    XmlNodeList xList = node.ChildNodes;
                    player = new Dictionary<string, string>();
                    // Only the five known child names are copied into the row; any other children
                    // are ignored.
                    foreach (XmlNode node1 in xList)
                    {
                        if (node1.Name == "firstname")
                            player.Add("firstname", node1.InnerText);
                        if (node1.Name == "lastname")
                            player.Add("lastname", node1.InnerText);
                        if (node1.Name == "socid")
                            player.Add("socid", node1.InnerText);
                        if (node1.Name == "scores")
                            player.Add("scores", node1.InnerText);
                        if (node1.Name == "playpicture")
                            player.Add("playpicture", node1.InnerText);
                    }
                    players.Add(player);
                }

                serverData = new Dictionary<string, LBItemData>();
                if (players.Count > 0)
                {
                    Debug.Log("players.Count from leader board: " + players.Count);
                    string socid;
                    foreach (var kv in players)
                    {
                        socid = kv["socid"];
                        // Rows with an empty socid are skipped.
                        if (!string.IsNullOrEmpty(socid))
                        {
                            LBItemData itemData = new LBItemData(kv["firstname"], kv["lastname"], kv["socid"], kv["scores"], kv["playpicture"]);
                            // When a socid repeats, the first row is kept and later ones are
                            // dropped.
                            if (!serverData.ContainsKey(socid))
                                serverData.Add(socid, itemData);
                        }
                    }
                }
                else
                {
                    Debug.Log("leader board players not found");
                }
            }

            /// <summary>
            /// Sets result true only when the result element's text parses to 1, e.g. 0 or 2 give
            /// false with errorData false. Empty, malformed or error replies give errorData true
            /// and result false.
            /// </summary>
            public void ParseBoolResultXML(string answer, out bool result, out bool errorData)
            {
                result = false;
                Debug.Log(answer);

                if (string.IsNullOrEmpty(answer))
                {
                    Debug.Log("Leader board error : empty response. ");
                    errorData = true;
                    return;
                }

                XmlDocument readingDoc = new XmlDocument();
                readingDoc.XmlResolver = null;
                try
                {
                    readingDoc.LoadXml(answer);
                }
                catch (XmlException e)
                {
                    Debug.Log("Leader board error : " + e.Message);
                    errorData = true;
                    return;
                }
                XmlNodeList parentNodes = readingDoc.GetElementsByTagName("error");

                XmlNode x = parentNodes.Item(0);
                // An answer without an error element (an HTML page) is not a leaderboard answer.
                string er = x == null ? answer : x.InnerText;
                if (!string.IsNullOrEmpty(er))
                {
                    Debug.Log("Leader board error: " + parentNodes);
                    errorData = true;
                    return;
                }

                XmlNodeList resNodes = readingDoc.GetElementsByTagName("result");
                XmlNode res = resNodes.Item(0);

                string rr = res.InnerText;
                // Empty text sets errorData here and falls through; int.TryParse then fails on the
                // empty string and sets errorData true again.
                if (string.IsNullOrEmpty(rr))
                {
                    Debug.Log(" Leader board result error. ");
                    errorData = true;
                }

                int r = 0;
                if (int.TryParse(rr, out r))
                {
                    result = r == 1 ? true : false;
                    errorData = false;
                }
                else
                    errorData = true;
            }

            /// <summary>
            /// Returns the integer inside the first result element. On any failure errorData is
            /// true and result is 0, because TryParse also writes 0 when it fails.
            /// </summary>
            public void ParseIntResultXML(string answer, out int result, out bool errorData)
            {
                Debug.Log(answer);
                result = 0;

                if (string.IsNullOrEmpty(answer))
                {
                    Debug.Log("Leader board error : empty response. ");
                    errorData = true;
                    return;
                }

                XmlDocument readingDoc = new XmlDocument();
                readingDoc.XmlResolver = null;
                try
                {
                    readingDoc.LoadXml(answer);
                }
                catch (XmlException e)
                {
                    Debug.Log("Leader board error : " + e.Message);
                    errorData = true;
                    return;
                }
                XmlNodeList parentNodes = readingDoc.GetElementsByTagName("error");

                XmlNode x = parentNodes.Item(0);
                // An answer without an error element (an HTML page) is not a leaderboard answer.
                string er = x == null ? answer : x.InnerText;
                if (!string.IsNullOrEmpty(er))
                {
                    Debug.Log(" Leader board error: " + parentNodes);
                    errorData = true;
                    return;
                }

                XmlNodeList resNodes = readingDoc.GetElementsByTagName("result");
                XmlNode res = resNodes.Item(0);

                string rr = res.InnerText;
                if (string.IsNullOrEmpty(rr))
                {
                    Debug.Log(" Leader board result error. ");
                    errorData = true;
                    return;
                }

                if (int.TryParse(rr, out result))
                    errorData = false;
                else
                    errorData = true;
            }


            /// <summary>
            /// Applies each backspace by deleting the previous kept character, e.g. a, b,
            /// backspace, c becomes "ac", and a backspace with nothing before it is simply dropped.
            /// </summary>
            public string ReplaceBackspace(string hasBackspace)
            {
                // If the string is null then do not perform any backspace modifications.
                if (hasBackspace == null)
                    return hasBackspace;

                // Create a temporary new string builder.
                StringBuilder newString = new StringBuilder(hasBackspace.Length);

                // Loop over the string and delete characters when we find backspace.
                foreach (char c in hasBackspace)
                {
                    // Check when this character is a backspace.
                    if (c == '\x8')
                    {
                        // Some character needs to be deleted to perform the modification,
                        // check if `newString` currently contains some characters.
                        if (newString.Length > 0)
                        {
                            // Remove the last character.
                            newString.Length--;
                        }
                    }
                    else
                    {
                        // Standard character, just append it.
                        newString.Append(c);
                    }
                }

                // Return a string after performing the backspaces.
                return newString.ToString();
            }
            #region Internal functionality

            /// <summary>
            /// The encoding is created without throwOnInvalidBytes, so invalid byte sequences
            /// become replacement characters instead of throwing.
            /// </summary>
            public static string UTF8ByteArrayToString(Byte[] characters)
            {
                UTF8Encoding encoding = new UTF8Encoding();
                string constructedString = encoding.GetString(characters);
                return (constructedString);
            }

            public static byte[] StringToUTF8ByteArray(string text)
            {
                UTF8Encoding encoding = new UTF8Encoding();
                return encoding.GetBytes(text);
            }

            /// <summary>
            /// Puts a newline before opening tags only, because closing tags are hidden behind a
            /// placeholder during the second replace. For example, &lt;a&gt;x&lt;/a&gt; becomes a
            /// newline followed by &lt;a&gt;x&lt;/a&gt;. Any ?@? already present in the input comes
            /// out as &lt;/.
            /// </summary>
            private static string MakePretty(string s)
            {
                string s1 = s.Replace("</", "?@?");
                s1 = s1.Replace("<", "\n<");
                s1 = s1.Replace("?@?", "</");
                return s1;
            }

            /// <summary>
            /// Describes rather than converts: "42" gives "integer received = 42", and text that
            /// int.Parse rejects gives "integer received = (not an integer) ".
            /// </summary>
            private static string StringToInt(string s)
            {
                string s1 = "integer received = ";

                try
                {
                    int i = int.Parse(s);
                    s1 += i.ToString();
                }
                catch (Exception)
                {
                    s1 += "(not an integer) ";
                }
                return s1;
            }
            #endregion

            #region Encode Decrypt

            /// <summary>
            /// Produces unpadded base64url, e.g. bytes FB FF give standard "+/8=", which becomes
            /// "-_8".
            /// </summary>
            public static string Encode(byte[] input)
            {
                string base64 = Convert.ToBase64String(input);
                base64 = base64.Split('=')[0]; // Remove any trailing '='s
                base64 = base64.Replace('+', '-'); // 62nd char of encoding
                base64 = base64.Replace('/', '_'); // 63rd char of encoding
                return base64;
            }

            /// <summary>
            /// Reverses Encode, e.g. "-_8" has length 3, gets one '=' and yields FB FF again. A
            /// length leaving remainder 1 cannot come from base64 and throws.
            /// </summary>
            public static byte[] Decode(string input)
            {
                string base64 = input;
                base64 = base64.Replace('-', '+');
                base64 = base64.Replace('_', '/');
                switch (base64.Length % 4) // Append any '=' to ensure correct-sized base64 input
                {
                    case 0: break; // No pad chars in this case
                    case 2: base64 += "=="; break; // Two pad chars
                    case 3: base64 += "="; break; // One pad char
                    default: throw new ArgumentOutOfRangeException(String.Empty, "Illegal base64url string!");
                }
                byte[] bytes = Convert.FromBase64String(base64); // Standard base64 decoder
                return bytes;
            }

            /// <summary>
            /// Encrypts the text with Rijndael under the given key and IV; empty arguments throw
            /// the same ArgumentNullException as null ones.
            /// </summary>
            static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
            {
                // Check arguments.
                if (plainText == null || plainText.Length <= 0)
                    throw new ArgumentNullException("plainText");
                if (Key == null || Key.Length <= 0)
                    throw new ArgumentNullException("Key");
                if (IV == null || IV.Length <= 0)
                    throw new ArgumentNullException("IV");
                byte[] encrypted;

                // Create an Rijndael object
                // with the specified key and IV.
                using (Rijndael rijAlg = Rijndael.Create())
                {
                    // Key and IV must have lengths Rijndael accepts, or these assignments throw.
                    rijAlg.Key = Key;
                    rijAlg.IV = IV;

                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                    // Create the streams used for encryption.
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                //Write all data to the stream.
                                swEncrypt.Write(plainText);
                            }
                            // ToArray runs after the StreamWriter is disposed, which also closes
                            // the CryptoStream and writes the final padded block; reading earlier
                            // would miss that block.
                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }

                // Return the encrypted bytes from the memory stream.
                return encrypted;
            }

            /// <summary>
            /// Inverse of EncryptStringToBytes and needs the same key and IV. A wrong key or
            /// damaged data can make the read throw.
            /// </summary>
            static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
            {
                // Check arguments.
                if (cipherText == null || cipherText.Length <= 0)
                    throw new ArgumentNullException("cipherText");
                if (Key == null || Key.Length <= 0)
                    throw new ArgumentNullException("Key");
                if (IV == null || IV.Length <= 0)
                    throw new ArgumentNullException("IV");

                // Declare the string used to hold
                // the decrypted text.
                string plaintext = null;

                // Create an Rijndael object
                // with the specified key and IV.
                using (Rijndael rijAlg = Rijndael.Create())
                {
                    rijAlg.Key = Key;
                    rijAlg.IV = IV;

                    // Create a decryptor to perform the stream transform.
                    ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                    // Create the streams used for decryption.
                    using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
                return plaintext;
            }

            /// <summary>
            /// Formats the random key and IV generated by a fresh Rijndael instance as
            /// brace-wrapped, comma-separated byte lists, e.g. {1, 2, 3}, and logs both.
            /// </summary>
            static void PregenerateKeyIV()
            {
                using (Rijndael rijAlg = Rijndael.Create())
                {
                    string kk = "{";
                    for (int i = 0; i < rijAlg.Key.Length; i++)
                    {
                        kk += rijAlg.Key[i];
                        if (i < rijAlg.Key.Length - 1) kk += ", ";
                    }
                    kk += "}";
                    Debug.Log("key: " + kk);


                    kk = "{";
                    for (int i = 0; i < rijAlg.IV.Length; i++)
                    {
                        kk += rijAlg.IV[i];
                        if (i < rijAlg.IV.Length - 1) kk += ", ";
                    }
                    kk += "}";
                    Debug.Log("IV: " + kk);
                }
            }

            #endregion Encode Decrypt

			#endregion
		}


    /// <summary>
    /// One parsed leaderboard row. The constructor turns the comma-separated scores text into a
    /// list through StringToList, so scores can be null.
    /// </summary>
    public struct LBItemData
    {
        public string firstName;
        public string lastName;
        public List<int> scores;
        public string socId;
        public string picture;

        public LBItemData(string firstName, string lastName, string socId, string scores, string picture)
        {
            this.firstName = firstName;
            this.lastName = lastName;

            this.scores = StringToList(scores);

            this.socId = socId;
            this.picture = picture;
        }

        /// <summary>
        /// Parses comma-separated integers, e.g. "10,20,30" gives [10, 20, 30]. Any piece that
        /// fails to parse makes the whole result null, including the single empty piece an empty
        /// string splits into.
        /// </summary>
        static List<int> StringToList(string sString) 
        {
            string[] sAr = sString.Split(',');
            if (sAr.Length == 0)
            {
                return null;
            }

            List<int> scoreList = new List<int>(sAr.Length);
            for (int i = 0; i < sAr.Length; i++)
            {
                int s = 0;
                if (int.TryParse(sAr[i],out s))
                    scoreList.Add(s);
                else
                {
                    Debug.Log("error scores");
                    return null;
                }
            }

            return scoreList;
        }
    }
}
