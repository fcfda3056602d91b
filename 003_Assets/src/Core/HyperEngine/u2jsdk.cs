/*
 * Bridges Unity code to one static Android Java class over JNI, for logging, ad commands, a
 * video-ready check, a tracking call and toasts. It also has helpers that build GameObject paths
 * and set label text. Each bridge call gets the class from getAndroidJavaClass, which returns null
 * when not on Android. On other platforms the calls therefore throw, and the wrapped ones catch
 * the error and log it with Debug.Log. The ad wrappers differ only in the command string they put
 * before their param when forwarding to CallPosAds.
 */
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.HyperEngine
{
    public class JniSdk
    {

		/// <summary>
		/// Cached after the first Android lookup and shared by every call.
		/// </summary>
		private static AndroidJavaClass androidClass;

		private static AndroidJavaClass getAndroidJavaClass()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Attaches the calling thread to the Java VM on every call, before the class is
                // used, so calls from threads other than the main one can reach Java.
                AndroidJNI.AttachCurrentThread();
                if (androidClass == null)
                {
                    androidClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
                }
                return androidClass;
            }

            return null;
        }

        public static void Log(string log)
        {
            try
            {
                AndroidJavaObject android = getAndroidJavaClass();
                object[] parameters = new object[1] { log };
                android.CallStatic("log",parameters);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error when com.eldario.infa.u2jgame  log:"+e.Message);
            }
        }

        /// <summary>
        /// Joins each argument's ToString with no separator, so ("a", 1) gives "a1". A null
        /// argument throws and is caught below.
        /// </summary>
        public static void Log(params object[] args)
        {
            try
            {
                AndroidJavaObject android = getAndroidJavaClass();
                StringBuilder stringBuilder = new StringBuilder();
                foreach (object obj in args)
                {
                    stringBuilder.Append(obj.ToString());
                }
                object[] parameters = new object[1] { stringBuilder.ToString() };
                android.CallStatic("log",parameters);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error when com.eldario.infa.u2jgame  log:"+e.Message);
            }
        }

        /// <summary>
        /// Any failure, including running off Android, reports the video as not ready.
        /// </summary>
        public static bool isVideoReady(string placement)
        {
			try {
				AndroidJavaObject android = getAndroidJavaClass ();
				object[] parameters = new object[1] { placement };
				return android.CallStatic<bool> ("isVideoReady", parameters);
			} catch (Exception e) {
                UnityEngine.Debug.Log("Error when com.eldario.infa.u2jgame isVideoReady:"+e.Message);
            }

			return false;
        }
		/// <summary>
		/// Forwards args unchanged as the Java method's parameters; the wrappers below pass a
		/// command name followed by their param.
		/// </summary>
		public static void CallPosAds(params object[] args)
		{
			try {
				AndroidJavaObject android = getAndroidJavaClass ();
				android.CallStatic("showPosAds", args);
			}catch (Exception e) {
                UnityEngine.Debug.Log("Error when com.eldario.infa.u2jgame showPosAds:"+e.Message);
            }
		}

		public static void ShowBanner(string param)
		{
			object[] parameters = new object[2]{ "banneringame", param };
			CallPosAds(parameters);
		}

		public static void HideBanner(string param)
		{
			object[] parameters = new object[2]{ "HideBanner", param };
			CallPosAds(parameters);
		}

		public static void ShowVideo(string param)
		{
			object[] parameters = new object[2]{ "videocollect", param };
			CallPosAds(parameters);
		}

		public static void ShowInterstitialAD(string param)
		{
			object[] parameters = new object[2]{ "intervalmain", param };
			CallPosAds(parameters);
		}

		public static void ShowInterstitialAD2(string param)
		{
			object[] parameters = new object[2]{ "intervalmainmenu2", param };
			CallPosAds(parameters);
		}

		public static void ShowInterstitialAD3(string param)
		{
			object[] parameters = new object[2]{ "intervalmainmenu3", param };
			CallPosAds(parameters);
		}

		public static void ShowNativeAd(string param)
		{
			object[] parameters = new object[2]{ "interval_native_ad", param };
			CallPosAds(parameters);
		}

		/// <summary>
		/// Calls the Java hideBanner method with no arguments, a different route from HideBanner,
		/// which goes through showPosAds.
		/// </summary>
		public static void CallHideBanner()
		{
			try {
				AndroidJavaObject android = getAndroidJavaClass ();
				object[] parameters = new object[0] {  };
				android.CallStatic ("hideBanner", parameters);
			} catch (Exception e) {
                UnityEngine.Debug.Log("Error when com.eldario.infa.u2jgame showPosAds:"+e.Message);
            }
		}

        public static void CallTD(string func, string p1, string p2)
        {
            try
            {
                // Logging comes before the check, so an empty p1 is still logged but never reaches
                // Java.
                Log(string.Format("func:{0} p1:{1} p2:{2}", func, p1, p2));
                if (string.IsNullOrEmpty(p1))
                {
                    return;
                }

                AndroidJavaObject android = getAndroidJavaClass();
                object[] parameters = new object[3] { func, p1, p2 };
                android.CallStatic("callTD", parameters);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error when com.eldario.infa.u2jgame callTD:"+e.Message);
            }
        }

        /// <summary>
        /// Walks up the parents to the scene root, putting each name in front: Label under Panel
        /// under Canvas gives /Canvas/Panel/Label.
        /// </summary>
        public static string GetGameObjectPath(GameObject obj)
        {
            string path = '/' + obj.name;
            while (obj.transform.parent != null)
            {
                obj = obj.transform.parent.gameObject;
                path = '/' + obj.name + path;
            }
            return path;
        }

        /// <summary>
        /// Stops below rootobj, so the root's own name is left out: with rootobj Canvas, the same
        /// Label gives /Panel/Label. rootobj must be an ancestor of obj; otherwise the walk passes
        /// the top of the hierarchy and throws.
        /// </summary>
        public static string GetGameObjectPathLite(GameObject obj, GameObject rootobj)
        {
            string path = '/' + obj.name;
            while (obj.transform.parent != rootobj.transform)
            {
                obj = obj.transform.parent.gameObject;
                path = '/' + obj.name + path;
            }
            return path;
        }

        /// <summary>
        /// A null root returns silently; otherwise path is resolved relative to root with
        /// Transform.Find, and every diagnostic goes through Log over the bridge.
        /// </summary>
        public static void ModifyUILabelText(Transform root,string path, string value)
        {
            try
            {
                if(root == null)
                {
                    return;
                }
                Transform transform = root.Find(path);
                if (transform != null)
                {
                    Log(new object[] { "tranform  found path: ", path, ", value is:", value });
                    // Text and TextMeshProUGUI are checked independently, so an object carrying
                    // both gets the value on both, and each one that is missing is logged.
                    Text cmpText = transform.GetComponent<Text>();
                    if(cmpText != null)
                    {
                        cmpText.text = value;
                    } else {
                        Log(new object[] { "transform.gameObject.GetComponent<UILabel> is null   path: ", path, ", value is:", value });
                    }
                    var comp = transform.GetComponent<TextMeshProUGUI>();
                    if(comp != null)
                    {
                        comp.text = value;
                    }
                    else
                    {
                        Log(new object[] { "transform.gameObject.GetComponent<TextMeshProUGUI> is null   path: ", path, ", value is:", value });
                    }
                }
                else
                {
                    Log(new object[] { "ModifyUILabelText not found", root.name, ", path", path, ", value is:", value });
                }
            }
            catch (Exception e)
            {
                Log(new object[] { "!!!!error, path", path, ", value is:", value, ", msg:", e.Message });
            }
        }

		/// <summary>
		/// A path that is not found is ignored, but root must not be null.
		/// </summary>
		public static void HideObj(Transform root, string path)
		{
			Transform transform = root.Find(path);
			if (transform != null)
			{
				transform.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Unlike most bridge calls, this one has no catch, so an exception from the Java call
		/// reaches the caller.
		/// </summary>
		public static void showText(string message)
        {
            object[] parameters = new object[1] { message };
            AndroidJavaObject android = getAndroidJavaClass();
            android.CallStatic("toast", parameters);
        }
    }

    public class u2tools
    {
    }
}
