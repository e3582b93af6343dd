// Stand-in for the Prime31 Facebook plug-in (a sign-in and social service): nothing is sent anywhere.
// A post answers with what it was given, or with Facebook's error for an empty picture.
using System;
using System.Collections;
using UnityEngine;

namespace Prime31
{
    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();
        public bool debugRequests;

        /// <summary>
        /// Calls back before returning; the real plug-in answers after the network upload.
        /// </summary>
        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            if (debugRequests)
                Debug.Log("Facebook: me/photos, " + image.Length + " bytes, message: " + message);
            if (image.Length == 0)
                completionHandler("(#324) Requires upload file", null);
            else
                completionHandler(null, new Hashtable { { "message", message }, { "bytes", image.Length } });
        }
    }

    public static class FacebookCombo
    {
        public static void init()
        {
            Debug.Log("Facebook: init");
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(MiniJSON.jsonEncode(obj));
        }
    }
}
