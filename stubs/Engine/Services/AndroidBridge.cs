// Stand-in for Unity's Android bridge (UnityEngine AndroidJavaObject, AndroidJavaClass, AndroidJNI, UnitySendMessage); see README.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace UnityEngine
{
    /// <summary>
    /// A Java object reached over JNI; here static calls go to the C# stand-in type whose full name is
    /// the Java class name (see com.eldario.infa.u2jgame).
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly Type _hostClass;

        protected AndroidJavaObject(string className)
        {
            _hostClass = typeof(AndroidJavaObject).Assembly.GetType(className)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallStatic<object>(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            MethodInfo method = _hostClass.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return (ReturnType)method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// Attaching to the JVM has no counterpart here.
        /// </summary>
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }

    /// <summary>
    /// The platform calling a script by object and method name with one string, as UnitySendMessage
    /// does: delivered on the next frame to every MonoBehaviour of the named active object.
    /// </summary>
    public static class UnitySendMessage
    {
        public static void Send(string objectName, string methodName, string message)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context == null)
            {
                Deliver(objectName, methodName, message);
                return;
            }
            context.Post(_ => Deliver(objectName, methodName, message), null);
        }

        private static void Deliver(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                Debug.LogWarning("SendMessage " + methodName + ": object " + objectName + " not found");
                return;
            }
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                behaviour.GetType()
                    .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, new object[] { message }, null);
            }
        }
    }
}

namespace com.eldario.infa
{
    /// <summary>
    /// Stand-in of the Android host's Java class com.eldario.infa.u2jgame: plays ads (recorded, always
    /// ready) and calls the game back; logs, toasts and analytics calls are recorded and printed.
    /// </summary>
    public static class u2jgame
    {
        /// <summary>Every ad played, as "placement|argument".</summary>
        public static readonly List<string> Ads = new List<string>();

        public static readonly List<string> Logs = new List<string>();

        public static readonly List<string> Toasts = new List<string>();

        /// <summary>Every analytics call, as "func|p1|p2".</summary>
        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// Plays the ad of the placement; an argument "Object|method|param" is then sent back to the
        /// named object's method with param, as the platform does when the ad ends.
        /// </summary>
        public static void showPosAds(string placement, string argument)
        {
            Ads.Add(placement + "|" + argument);
            Debug.Log("[host] ad " + placement + " " + argument);
            IronSourceManager.NotifyAdPlayed(placement.StartsWith("video"));
            string[] parts = argument.Split('|');
            if (parts.Length == 3)
            {
                UnitySendMessage.Send(parts[0], parts[1], parts[2]);
            }
        }

        public static bool isVideoReady(string placement)
        {
            return true;
        }

        public static void hideBanner()
        {
            Ads.Add("hideBanner|");
        }

        public static void log(string message)
        {
            Logs.Add(message);
            Debug.Log("[host] " + message);
        }

        public static void toast(string message)
        {
            Toasts.Add(message);
            Debug.Log("[host] toast " + message);
        }

        public static void callTD(string func, string p1, string p2)
        {
            Events.Add(func + "|" + p1 + "|" + p2);
        }
    }
}
