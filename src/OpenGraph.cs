/*
 * Wraps Facebook Graph API calls that read, delete and publish Open Graph stories, and builds
 * short preview sentences for those stories. Get and the Post and PostStory overloads check login
 * or publish permission before each request. When a check fails, they pass a retry of themselves
 * to FacebookManager.Login and, for publishing, to CheckPublishPermission. PostStoryScreenShot
 * starts a chain that shares instance fields: it stores the action, object id and message, then
 * uploads a PNG to me/photos. ImagePosted then keeps the returned photo id and fetches its images,
 * and ImageInformationAcquired posts the story with the first image's source url. Story objects
 * are found by InternalName in the serialized data list, and past-tense verbs come from
 * grammarData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

[Serializable]
public class OpenGraph
{
    /// <summary>
    /// Serialized Open Graph objects. FindGraphDataById searches this list by InternalName, so when
    /// names are duplicated the earliest entry wins.
    /// </summary>
    [SerializeField]
    private List<OpenGraphData> data = new List<OpenGraphData>();
    /// <summary>
    /// Past-tense verbs for GeneratePreviewStoryText, looked up by action. The first entry whose
    /// Action matches is used.
    /// </summary>
    [SerializeField]
    private List<OpenGraphGrammarData> grammarData = new List<OpenGraphGrammarData>();

    /// <summary>
    /// When true, Get and the Post overloads first ask for login if FacebookManager reports the
    /// user is not logged in.
    /// </summary>
    private bool _requireAuth = true;
    /// <summary>
    /// Set by PostStoryScreenShot and read later by ImageInformationAcquired, after two network
    /// round trips. A second screenshot post started before the chain ends replaces it.
    /// </summary>
    private OpenGraphData graphData = null;

    /// <summary>
    /// State of the screenshot chain. PostStoryScreenShot sets action, objectId and message, and
    /// ImagePosted sets screenshotId and postId. The image overload of Post reads message, action
    /// and objectId from here rather than from parameters.
    /// </summary>
    private GraphAction action;
    private string objectId;
    private string message;
    private string screenshotId;
    private string postId;

    public List<OpenGraphData> Data { get { return data; } }
    public List<OpenGraphGrammarData> GrammarData { get { return grammarData; } }
    public bool RequireAuth { get { return _requireAuth; } set { _requireAuth = value; } }

    public void Get(string id, Facebook.FacebookDelegate callback, params string[] fields)
    {
        // With fields id and name and the id "me", the result is the path "me?fields=id,name".
        // With no fields, the id is used alone.
        string _fields = string.Empty;

        if (fields != null && fields.Length > 0)
            _fields = "?fields=" + string.Join(",", fields);

        string url = string.Format("{0}{1}", id, _fields);

        // The login branch asks for Read permission and replays the whole call from the login
        // callback with the same arguments, so the path is rebuilt then.
        if (_requireAuth && !Manager<FacebookManager>.Instance.IsLoggedIn)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Read, delegate()
            {
                this.Get(id, callback, fields);
            });
        }
        else
        {
            FB.API(url, Facebook.HttpMethod.GET, callback);
        }
    }

    /// <summary>
    /// Reads the user's stories for an action under the app namespace. For namespace ns and Buy,
    /// the path is me/ns:buy.
    /// </summary>
    public void Get(GraphAction action, Facebook.FacebookDelegate callback, params string[] fields) { Get("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), callback, fields); }
    /// <summary>
    /// Unlike the action overload, the object name is not lowercased, so Fish gives me/ns:Fish.
    /// </summary>
    public void Get(GraphObject obj, Facebook.FacebookDelegate callback, params string[] fields) { Get("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + obj, callback, fields); }

    public void Delete(string id, Facebook.FacebookDelegate callback = null)
    {
        // Sends DELETE directly, with no login or permission check. The callback may be null.
        FB.API(id, Facebook.HttpMethod.DELETE, callback);
    }

    public void DeleteCallback(FBResult result)
    {
        // Ready-made callback for Delete: it logs either the error or the raw response text.
        if (HandleCallbackError("Deleting post", result))
            return;

        Debug.Log(result.Text);
    }

    /// <summary>
    /// This is a coroutine, so it does nothing unless run with StartCoroutine. The request state is
    /// stored first because the later callbacks read these fields, not parameters.
    /// </summary>
    public IEnumerator PostStoryScreenShot(GraphAction action, string objectId, string message, Texture2D screenshot = null)
    {
        this.action = action;
        this.objectId = objectId;
        this.message = message;

        // Waits until FacebookManager has produced LastScreenshot. The optional texture, possibly
        // null, is handed to GetScreenshot.
        yield return Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.GetScreenshot(screenshot));

        // An unknown objectId ends the coroutine here, before anything is uploaded.
        this.graphData = FindGraphDataById(objectId);

        if (this.graphData == null)
        {
            Debug.LogError("Couldn't find GraphData for the objectId " + objectId + ". Make sure you've updated OpenGraph!");
            yield break;
        }

        // The PNG bytes are taken before the texture is destroyed, because EncodeToPNG needs the
        // live texture.
        byte[] image = Manager<FacebookManager>.Instance.LastScreenshot.EncodeToPNG();

        // DestroyImmediate frees the texture at once, and the manager's reference is cleared so
        // that later code cannot reuse the destroyed texture.
        MonoBehaviour.DestroyImmediate(Manager<FacebookManager>.Instance.LastScreenshot);
        Manager<FacebookManager>.Instance.LastScreenshot = null;

        // Goes through the image overload of Post, which checks publish permission, then continues
        // in ImagePosted.
        this.Post("me/photos", image, ImagePosted);
    }

    public void ImagePosted(FBResult result)
    {
        // Second step of the chain. Any error stops it here, and the story is not posted.
        if (HandleCallbackError("Posting screenshot", result))
            return;

        Dictionary<string, object> resultDictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
        if (resultDictionary != null)
        {
            object _screenshotId, _postId;
            // The photo's image url is looked up by its id; a missing key leaves it null.
            this.screenshotId = resultDictionary.TryGetValue("id", out _screenshotId) ? _screenshotId as string : null;
            this.postId = resultDictionary.TryGetValue("post_id", out _postId) ? _postId as string : null;

            Debug.Log(string.Format("[PostStoryScreenShot] Posted. Object:{0}", this.objectId));
            // Asks only for the photo's images field. ImageInformationAcquired continues the
            // chain.
            Get(this.screenshotId, ImageInformationAcquired, "images");
        }
        else
            Debug.LogError(string.Format("[PostStoryScreenShot] Failed to deserialize a json response. Object:{0}", this.objectId));
    }

    public void ImageInformationAcquired(FBResult result)
    {
        // Last step of the chain. It turns the uploaded photo's first image into a source url and
        // publishes the story.
        if (HandleCallbackError("Retrieving posted image", result))
            return;

        Dictionary<string, object> resultDictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
        if (resultDictionary == null)
        {
            Debug.LogError(string.Format("[PostStoryScreenShot] Failed to get FB picture with id {0}", screenshotId));
            return;
        }

        /// Source docs: http://developers.facebook.com/docs/graph-api/reference/photo
        /// [0] will be the biggest image, we don't want to have to download another image anyway
        List<object> _objectInfo = resultDictionary["images"] as List<object>;

        // If images is not a list or is empty, the chain ends with a logged error.
        if (_objectInfo == null || _objectInfo.Count < 1)
        {
            Debug.LogError(string.Format("[PostStoryScreenShot] Empty Data from deserialized response"));
            return;
        }

        object _url;
        Dictionary<string, object> objectInfo;
        // The assignment inside the condition lets one check cover both a first entry that is not
        // a dictionary and one without a source key.
        if ((objectInfo = _objectInfo[0] as Dictionary<string, object>) == null || !objectInfo.TryGetValue("source", out _url))
        {
            Debug.LogError(string.Format("[PostStoryScreenShot] No source(url) found"));
            return;
        }

        // Story parameters. The image is flagged as user generated, and the object goes under its
        // lowercased type name: a Fish with NodeId 123 becomes fish=123.
        Dictionary<string, string> postStoryData = new Dictionary<string, string>();

        postStoryData.Add("image:user_generated", "true");
        postStoryData.Add("image:url", _url.ToString());
        postStoryData.Add(graphData.Type.ToString().ToLower(), graphData.NodeId);

        // The message is added only when it is non-empty, so an empty message sends no message
        // key.
        if (!string.IsNullOrEmpty(message))
            postStoryData.Add("message", message);

        if (BuildProfile.Instance.HandleDebugging)
            Debug.Log(string.Format("Type: {0}, Node: {1}, Image: {2}, Message: {3}", graphData.Type, graphData.NodeId, _url, this.message));

        // Uses the dictionary overload of PostStory. The result is only checked for an error and
        // logged.
        PostStory(action, postStoryData, delegate(FBResult sResult)
        {
            HandleCallbackError("PostStoryCallback", sResult);
        });
    }

    public void PostStory(OpenGraph.GraphAction action, WWWForm formData, Facebook.FacebookDelegate callback = null)
    {
        // Without publish permission, this logs in for Publish and re-reads me/permissions. It
        // replays itself only if a publish permission turns out to be granted; otherwise nothing
        // runs, because the failure action is null.
        if (!Manager<FacebookManager>.Instance.HasPublishPermission)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
            {
                CheckPublishPermission(delegate()
                {
                    PostStory(action, formData, callback);
                }, null);
            });
        }
        else
        {
            // The logged path is built the same way as the request path, me/namespace:action in
            // lowercase.
            if (BuildProfile.Instance.HandleDebugging)
                Debug.Log(string.Format("Posting to url: {0}", "me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower()));

            Post("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), callback, formData);
        }
    }

    public void PostStory(OpenGraph.GraphAction action, Dictionary<string, string> dictionary, Facebook.FacebookDelegate callback = null)
    {
        // Same permission flow as the form overload. The dictionary is sent as POST parameters
        // through the dictionary overload of Post.
        if (!Manager<FacebookManager>.Instance.HasPublishPermission)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
            {
                CheckPublishPermission(delegate()
                {
                    PostStory(action, dictionary, callback);
                }, null);
            });
        }
        else
        {
            if (BuildProfile.Instance.HandleDebugging)
                Debug.Log(string.Format("Posting to url: {0}", "me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower()));

            Post("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), callback, dictionary);
        }
    }

    public void PostStory(GraphAction action, string objectId, string message)
    {
        // Same permission flow as the other overloads. The object is looked up only once
        // permission is held, so an unknown object is reported after any login.
        if (!Manager<FacebookManager>.Instance.HasPublishPermission)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
            {
                CheckPublishPermission(delegate()
                {
                    PostStory(action, objectId, message);
                }, null);
            });
        }
        else
        {
            OpenGraphData ogData = FindGraphDataById(objectId);
            if (ogData == null)
            {
                Debug.LogError("Couldn't find GraphData for the object " + objectId + ". Make sure you've updated OpenGraph!");
                return;
            }

            // For a Fish object with NodeId 123 and message "hi", this builds { fish: 123,
            // message: hi }.
            Dictionary<string, string> dictionary = new Dictionary<string, string>()
			{
				{ ogData.Type.ToString().ToLower(), ogData.NodeId }
			};

            if (!string.IsNullOrEmpty(message))
                dictionary.Add("message", message);

            // Posts to me/namespace:action. The callback only logs an error if there is one.
            Post("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), delegate(FBResult result)
            {
                HandleCallbackError("PostStoryCallback", result);
            }, dictionary);
        }
    }

    /// <summary>
    /// The word placed between the verb and the object name in preview text. AOrAn chooses "a" or
    /// "an" from the name, Nothing adds no word, and each other value adds its lowercased name.
    /// </summary>
    enum GrammarArticlesPreposition
    {
        Nothing,
        AOrAn,
        To,
        For,
        Of,
        The
    }

    /// <summary>
    /// Image gets posted, Facebook returns a image Id, that is used to get a image url that gets attached to the og
    /// post data.
    /// </summary>
    public void Post(string id, byte[] image, Facebook.FacebookDelegate callback = null)
    {
        // Same permission flow as the other publishing calls. The retry resends the same bytes.
        if (!Manager<FacebookManager>.Instance.HasPublishPermission)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
            {
                CheckPublishPermission(delegate()
                {
                    Post(id, image, callback);
                }, null);
            });
        }
        else
        {
            // The form fields come from instance state. The message is added when non-empty, and
            // the file name joins action and objectId, so Buy with id fish01 gives Buyfish01.png.
            WWWForm form = new WWWForm();

            if (!string.IsNullOrEmpty(message))
                form.AddField("message", message);

            form.AddBinaryData("image", image, action + objectId + ".png");

            Post(id, callback, form);
        }
    }

    /// <summary>
    /// Uses WWWForm POST data to push to Facebook
    /// </summary>
    public void Post(string id, Facebook.FacebookDelegate callback = null, WWWForm formData = null)
    {
        // There are two checks in order: publish permission first, then login when _requireAuth is
        // set.
        if (!Manager<FacebookManager>.Instance.HasPublishPermission)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
            {
                CheckPublishPermission(delegate()
                {
                    Post(id, callback, formData);
                }, null);
            });
        }
        else
        {
            if (_requireAuth && !Manager<FacebookManager>.Instance.IsLoggedIn)
            {
                // This login asks for All permissions and posts directly from its callback,
                // without checking permissions again.
                Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.All, delegate()
                {
                    FB.API(id, Facebook.HttpMethod.POST, callback, formData);
                });
            }
            else
            {
                FB.API(id, Facebook.HttpMethod.POST, callback, formData);
            }
        }
    }

    public void CheckPublishPermission(System.Action hasPermissionAction, System.Action failedPermissionAction)
    {
        // Reads me/permissions through Get, so it also waits for login when _requireAuth is set.
        // The response goes to PermissionCheck.
        Get("me/permissions", delegate(FBResult result)
        {
            PermissionCheck(result, hasPermissionAction, failedPermissionAction);
        });
    }

    private void PermissionCheck(FBResult result, System.Action hasPermissionAction, System.Action failedPermissionAction)
    {
        // On a request error, neither action runs, so any pending retry is dropped.
        if (HandleCallbackError("Permission Check", result))
            return;

        IDictionary resultDictionary = Json.Deserialize(result.Text) as IDictionary;
        // FacebookPostPermission is a comma-separated list of names. It is split on commas only,
        // with no trimming.
        string[] publishPermission = Manager<FacebookManager>.Instance.FacebookPostPermission.Split(',');

        if (resultDictionary != null && resultDictionary.Contains("data"))
        {
            List<object> permission = resultDictionary["data"] as List<object>;

            if (permission != null)
            {
                bool granted = false;

                // Each entry must be a dictionary whose permission and status values are strings.
                foreach (IDictionary item in permission)
                {
                    string _permission = (string)item["permission"];
                    bool _status = (string)item["status"] == "granted";

                    for (int i = 0; i < publishPermission.Length; i++)
                    {
                        // With FacebookPostPermission set to publish_actions and an entry
                        // {permission: publish_actions, status: granted}, granted becomes true. A
                        // declined status leaves it false. One match among all entries is enough.
                        if (publishPermission[i] == _permission && _status)
                            granted = true;
                    }
                }

                // The result is cached on the manager. Every publishing method checks this flag
                // before doing anything else.
                Manager<FacebookManager>.Instance.HasPublishPermission = granted;

                if (Manager<FacebookManager>.Instance.HasPublishPermission)
                {
                    if (hasPermissionAction != null)
                        hasPermissionAction();
                }
                else
                {
                    if (failedPermissionAction != null)
                        failedPermissionAction();
                }

                Debug.Log("HasPublishPermission = " + Manager<FacebookManager>.Instance.HasPublishPermission);
            }
            else
            {
                // A data value that is not a list counts as refusal.
                Debug.LogWarning("PermissionCheck failed with no permission values");

                if (failedPermissionAction != null)
                    failedPermissionAction();
            }
        }
        else
        {
            // An unparsable response, or one without a data key, also counts as refusal.
            Debug.LogWarning("PermissionCheck failed with NULL data");

            if (failedPermissionAction != null)
                failedPermissionAction();
        }
    }

    /// <summary>
    /// Uses a dictionary of data to push to facebook. Automatically URL Encodes it.
    /// </summary>
    public void Post(string id, Facebook.FacebookDelegate callback = null, Dictionary<string, string> dictionary = null)
    {
        // Same checks as the form overload, except that the login after the permission check asks
        // for Publish rather than All.
        if (!Manager<FacebookManager>.Instance.HasPublishPermission)
        {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
            {
                CheckPublishPermission(delegate()
                {
                    Post(id, callback, dictionary);
                }, null);
            });
        }
        else
        {
            if (_requireAuth && !Manager<FacebookManager>.Instance.IsLoggedIn)
            {
                Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, delegate()
                {
                    FB.API(id, Facebook.HttpMethod.POST, callback, dictionary);
                });
            }
            else
            {
                FB.API(id, Facebook.HttpMethod.POST, callback, dictionary);
            }
        }
    }

    public OpenGraphData FindGraphDataById(string id)
    {
        // Returns the first entry whose InternalName equals id, or null when none does. The
        // comparison is ordinal and case sensitive.
        return Data.Find((OpenGraphData graphData) => graphData.InternalName == id);
    }

    public bool HandleCallbackError(string errorId, FBResult result)
    {
        // Any non-null Error counts as a failure. The error is logged with errorId as a tag, and
        // true tells the caller to stop.
        bool hasErrors = result.Error != null;

        if (hasErrors)
            Debug.LogError(string.Format("[{0}] {1}", errorId, result.Error));

        return hasErrors;
    }

    public string GeneratePreviewStoryText(OpenGraph.GraphAction storyAction, string objectId)
    {
        OpenGraphData ogData = FindGraphDataById(objectId);
        // When the object is unknown, the result falls back to the bare action name, such as
        // "Buy".
        if (ogData == null)
        {
            Debug.LogError("Couldn't find story for " + storyAction + ". Object " + objectId);
            return storyAction.ToString();
        }

        return GeneratePreviewStoryText(storyAction, ogData.Type, ogData.Title);
    }

    /// <summary>
    /// Both cases are listed so that checking the first character of the name does not depend on
    /// case.
    /// </summary>
    static List<char> Vowels = new List<char>() { 'a', 'e', 'i', 'o', 'u', 'A', 'E', 'I', 'O', 'U' };
    /// <summary>
    /// Returns "I &lt;past tense&gt; &lt;word&gt;&lt;name&gt;". A named object takes its connecting
    /// word from the action. An unnamed object uses the enum name with "a" or "an".
    /// </summary>
    public string GeneratePreviewStoryText(OpenGraph.GraphAction storyAction, OpenGraph.GraphObject storyObject, string storyObjectName = "")
    {
        string article = string.Empty;
        GrammarArticlesPreposition preposition = GrammarArticlesPreposition.AOrAn;

        if (!string.IsNullOrEmpty(storyObjectName))
        {
            if (storyAction == GraphAction.Levelup || storyAction == GraphAction.Talk)
                preposition = GrammarArticlesPreposition.To;
            else if (storyAction == GraphAction.Finish || storyAction == GraphAction.Unlock || storyAction == GraphAction.Reach)
                preposition = GrammarArticlesPreposition.Nothing;
            else if (storyAction == GraphAction.Upgrade)
                preposition = GrammarArticlesPreposition.The;
        }
        else
            storyObjectName = storyObject.ToString();

        if (preposition != GrammarArticlesPreposition.Nothing)
        {
            if (preposition == GrammarArticlesPreposition.AOrAn)
            {
                if (!string.IsNullOrEmpty(storyObjectName))
                    article = Vowels.Contains(storyObjectName[0]) || storyObjectName[0] == 'h' ? "an " : "a ";
            }
            else
            {
                article = preposition.ToString().ToLower() + " ";
            }
        }

        // Find returns null when no grammar entry matches, so every action passed here needs an
        // entry in GrammarData.
        OpenGraphGrammarData ogGrammarData = GrammarData.Find((OpenGraphGrammarData graphGrammarData) => graphGrammarData.Action == storyAction);

        return string.Format("{0} {1} {2}{3}", "I", ogGrammarData.PastTense, article, storyObjectName);
    }

    /// <summary>
    /// Lowercased, these names form the action part of story paths, such as me/ns:levelup.
    /// </summary>
    public enum GraphAction
    {
        Buy,
        Catch,
        Finish,
        Levelup,
        Like,
        Receive,
        Talk,
        Unlock,
        Upgrade,
        Reach,
		Find,
		Make
    }

    /// <summary>
    /// Lowercased, these names become the parameter key for the object in story posts. They also
    /// form a folder segment of image urls in OpenGraphData.
    /// </summary>
    public enum GraphObject
    {
        Uncategorized,
        Article,
        Bridge,
        Bug,
        Building,
        Character,
        Fish,
        Garbage,
        Home,
        Item,
        LightHouse,
        Pack,
        Quest,
        SpeedUp,
        Level,
        Shell,
        Screenshot,
        Dressup
    }
}
