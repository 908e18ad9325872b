/*
 * Static front end for custom analytics events. Each CustomEvent overload stores any value or
 * level in shared static fields. SendCustomEvent then optionally forwards a flattened name to
 * Flurry. When a manager instance exists, it also checks the required names, assembles a key-value
 * event and logs it. The instance registers itself in Awake and survives scene loads.
 * IsLoggedInUpsight tests for that instance, and Start and resuming from pause rerun the
 * notification and session hooks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpsightManager : MonoBehaviour
{
    // Replace with your api key.
    private const string APIKey = "YOUR_UPSIGHT_API_KEY";


    private static UpsightManager _instance;

    /// <summary>
    /// Shared by every call. The overloads must write these just before SendCustomEvent reads them,
    /// and the hasValue and hasLevel flags decide whether they are read at all.
    /// </summary>
    private static int _value;
    private static int _level;

    [SerializeField]
    private bool _usePlayHaven = true;

    // Use this for notifications - PlayHaven only
    private void OpenNotification()
    {
        if (_usePlayHaven)
        {
            Debug.Log("Called open notification");
        }
    }

    void OnEnable()
    {
    }

    // Use this for online
    void StartSession()
    {
        if (IsLoggedInUpsight())
        {
            print("Starting session");
        }
    }

    // NSString (attributes are ALL strings)
    public static void CustomEvent(string testName, string st1, Dictionary <string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false)
    {
        // This plain overload passes both flags as false, so _value and _level are left untouched
        // and ignored.
        SendCustomEvent(testName, st1, false, false, metaData, st2, st3, sendFlurryEvent);
    }
    public static void CustomEventWithValue(string testName, string st1, int value, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false)
    {
        _value = value;
        SendCustomEvent(testName, st1, true, false, metaData, st2, st3, sendFlurryEvent);

    }
    public static void CustomEventWithLevel(string testName, string st1, int level, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false)
    {
        _level = level;
        SendCustomEvent(testName, st1, false, true, metaData, st2, st3, sendFlurryEvent);

    }
    public static void CustomEvent(string testName, string st1, int value, int level, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false)
    {
        _value = value;
        _level = level;
        SendCustomEvent(testName, st1, true, true, metaData, st2, st3, sendFlurryEvent);
    }

    public static void SendContentRequest(string name)
    {
        Debug.Log("Sending Content Request");
    }


    static void SendCustomEvent(string testName, string st1, bool hasValue, bool hasLevel, Dictionary <string, string> metaData = null, 
                               string st2 = null, string st3 = null, bool sendFlurryEvent = false)
    {
        // For Flurry log as well.
        if (sendFlurryEvent)
        {
            // Flurry is sent before the instance check. It goes out even when no manager exists,
            // and even if the required names are empty.
            SendFlurryEvent(testName, st1, hasValue, hasLevel, metaData, st2, st3);
        }

        if (IsLoggedInUpsight())
        {



            // If these are not provided you cannot send the event.
            if (!RequiredDataIsValid(testName, st1))
            {
                Debug.LogError("Required data was invalid : will not send event");
                return;
            }

            // Keys: st1 always; data only for non-empty metadata; st2 and st3 only when non-empty;
            // l and v only when flagged.
            Dictionary<string, string> customEvent = new Dictionary<string, string>();
            customEvent.Add("st1", st1);
             

            // This line of code sets data to an empty dictionary is metaData is null.
            // I did this because if an event does should not require meta data we will simply
            // do not pass it.
            metaData = (metaData == null) ? new Dictionary<string, string>() : metaData;

            // After the line above, metaData is never null, so only its count matters. An empty
            // dictionary adds no data key.
            if (metaData != null && metaData.Count > 0)
            {
                customEvent.Add("data", DictionaryToString(metaData));
            }
            if (!string.IsNullOrEmpty(st2))
            {
                customEvent.Add("st2", st2);
            }
            if (!string.IsNullOrEmpty(st3))
            {
                customEvent.Add("st3", st3);
            }

            if (hasLevel)
            {
                customEvent.Add("l", _level.ToString());
            }

            if (hasValue)
            {
                customEvent.Add("v", _value.ToString());
            }

            Dictionary<string, object> common = new Dictionary<string, object>();
            common.Add(testName, customEvent);
            // Wraps the event under its test name and writes the name and the flattened fields to
            // the debug log. For example, the stats popup's call logs Opened with st1 Game and st2
            // Stats_Menu.
            Debug.Log("Upsight event: " + testName + " " + DictionaryToString(customEvent));
        }
    }

    public static void RevenueEvent(int revenueInCents)
    {
        Dictionary<string, string> args = new Dictionary<string, string>(); 
    }



    // This allows the data going to flurry and upsight to be consistent
    // in to contain the correct collated data
    static void SendFlurryEvent(string testName, string st1, bool hasValue, bool hasLevel , Dictionary<string, string> metaData = null, 
                               string st2 = null, string st3 = null)
    {
        // Builds the name by joining the non-null parts with underscores, then appends value and
        // level labels. For example, st1 Game, st2 Comparison and value 3 give
        // Game_Comparison_Value: 3.
        string eventName = st1;

        if (st2 != null)
        {
            eventName += "_" + st2;
        }
        if (st3 != null)
        {
            eventName += "_" + st3;
        }
        if (hasValue)
        {
            eventName += "_Value: " + _value.ToString();
        }
        if (hasLevel)
        {
            eventName += "_Level: " + _level.ToString();
        }

        // Send events around.
        if (metaData != null)
        {
            // Metadata is passed as Flurry parameters rather than folded into the name.
            FlurryCombo.Instance.LogEventWithParameters(eventName, metaData);
        }
        else
        {
            FlurryCombo.Instance.LogEvent(eventName);
        }
    }


    /// <summary>
    /// Both the test name and st1 must be non-null and non-empty.
    /// </summary>
    static bool RequiredDataIsValid(string testName, string st1)
    {
        return (!string.IsNullOrEmpty(testName) && !string.IsNullOrEmpty(st1));
    }

    /// <summary>
    /// Produces a JSON-like string. One pair k and v gives {"k":"v"} once the trailing comma is
    /// trimmed, and an empty dictionary gives {}.
    /// </summary>
    static string DictionaryToString(Dictionary<string, string> dictionary)
    {
        string dictionaryString = "{";
        foreach (KeyValuePair<string, string> keyValues in dictionary)
        {
            dictionaryString += "\"" + keyValues.Key + "\":";
            dictionaryString += "\"" + keyValues.Value + "\",";
        }
        dictionaryString = dictionaryString.TrimEnd(',');
        return dictionaryString + "}";
    }

    static bool IsLoggedInUpsight()
    {
        return _instance != null;
    }


    /// <summary>
    /// The last instance to wake replaces the static reference, and DontDestroyOnLoad keeps it
    /// across scene loads.
    /// </summary>
    void Awake()
    {
        _instance = this;

        DontDestroyOnLoad(gameObject);
    }



    void Start()
    {
        OpenNotification();
        StartSession();
    }

    /// <summary>
    /// Only resuming (paused false) reruns the hooks, and it runs them in the reverse order from
    /// Start.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (IsLoggedInUpsight())
        {
            if(!paused)
            {
                StartSession();
                OpenNotification();
            }
        }
    }

    void HandleUserLoggedIn()
    {
        OpenNotification();
        StartSession();
    }

    void HandleUserLoggedOut()
    {
        if (IsLoggedInUpsight())
        {
        }
    }

    void OnDestroy()
    {
    }
}
