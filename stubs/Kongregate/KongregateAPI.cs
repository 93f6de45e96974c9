// Stands in for the Kongregate SDK: signs in the player's --user (none: guest), reports ready, logs the panels it is asked to open (each open until the player closes it) and records analytics events with the common properties.
using System;
using System.Collections.Generic;
using Kongregate;
using UnityEngine;

public class KongregateAPI
{
    private static KongregateAPI instance;
    private readonly KongregateServices services = new KongregateServices();
    private readonly KongregateMobile mobile = new KongregateMobile();
    private readonly KongregateAnalytics analytics = new KongregateAnalytics();

    /// <summary>
    /// The analytics events sent, each with the common properties and its own fields.
    /// </summary>
    public static readonly List<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

    static KongregateAPI()
    {
        PlayerLoop.OnReset += () =>
        {
            instance = null;
            AnalyticsEvents.Clear();
        };
        PlayerLoop.AfterUpdate += () => KongregateManager.Update(instance != null);
    }

    public static KongregateAPI GetAPI()
    {
        return instance ?? (instance = new KongregateAPI());
    }

    public IServices Services { get { return services; } }
    public IMobile Mobile { get { return mobile; } }
    public IAnalytics Analytics { get { return analytics; } }

    /// <summary>
    /// What the player does in the Kongregate panel: signs in as user, or out with null; the SDK
    /// then tells of the change.
    /// </summary>
    public static void SignIn(string user)
    {
        GetAPI().services.User = user;
        Debug.Log("[Kongregate] " + (user == null ? "signed out" : "signed in: " + user));
        KongregateManager.RaiseGameAuthChanged();
    }

    /// <summary>
    /// Whether a panel is open: the player signs in or out there, and closes it.
    /// </summary>
    public static bool PanelOpen { get { return KongregateManager.PanelOpen; } }

    /// <summary>
    /// The player closes the open panel; the SDK tells of it after the frame's updates.
    /// </summary>
    public static void ClosePanel()
    {
        KongregateManager.ClosePanelAfterUpdate();
    }

    /// <summary>
    /// A message of the Kongregate panel (e.g. a cross-promotion award), as the SDK delivers it.
    /// </summary>
    public static void PanelMessage(string eventName, string payload)
    {
        KongregateManager.RaisePanelMessage(eventName, payload);
    }

    private class KongregateServices : IServices
    {
        public string User = HostOptions.User;

        public bool IsGuest() { return string.IsNullOrEmpty(User); }

        // A stable id for a name (FNV-1a), so a user keeps the id between runs.
        public long GetUserId()
        {
            if (IsGuest()) return 0;
            uint hash = 2166136261;
            foreach (char c in User) hash = (hash ^ c) * 16777619;
            return hash;
        }

        public string GetUsername() { return IsGuest() ? "Guest" : User; }

        // The token names the user; the server stand-in reads the user from it.
        public string GetGameAuthToken() { return IsGuest() ? "" : User; }
    }

    private class KongregateMobile : IMobile
    {
        public void OpenKongregateWindow() { OpenKongregateWindow("default"); }

        public void OpenKongregateWindow(string target)
        {
            Debug.Log("[Kongregate] panel opened: " + target);
            KongregateManager.PanelOpen = true;
        }

        public void ButtonSetNativeRendering(bool nativeRendering) { }

        public string GetOpenURL() { return ""; }
    }

    private class KongregateAnalytics : IAnalytics
    {
        private Func<Dictionary<string, object>> commonProps;

        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback) { commonProps = callback; }

        public void AddEvent(string name, Dictionary<string, object> fields)
        {
            Dictionary<string, object> properties = commonProps != null ? new Dictionary<string, object>(commonProps()) : new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> field in fields) properties[field.Key] = field.Value;
            lock (AnalyticsEvents) AnalyticsEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(name, properties));
            Debug.Log("[Kongregate] analytics: " + name);
        }

        public void StartPurchase(string productId, int quantity, Dictionary<string, object> fields)
        {
            fields = new Dictionary<string, object>(fields) { ["product_id"] = productId, ["quantity"] = quantity };
            AddEvent("purchase_start", fields);
        }
    }
}

namespace Kongregate
{
    public interface IServices
    {
        bool IsGuest();
        long GetUserId();
        string GetUsername();
        string GetGameAuthToken();
    }

    public interface IMobile
    {
        void OpenKongregateWindow();
        void OpenKongregateWindow(string target);
        void ButtonSetNativeRendering(bool nativeRendering);
        string GetOpenURL();
    }

    public interface IAnalytics
    {
        void SetCommonPropsCallback(Func<Dictionary<string, object>> callback);
        void AddEvent(string name, Dictionary<string, object> fields);
        void StartPurchase(string productId, int quantity, Dictionary<string, object> fields);
    }

    /// <summary>
    /// The SDK's events. Each listener of eventReady is told once, on the frame the API exists.
    /// </summary>
    public static class KongregateManager
    {
        private static readonly List<Action> readyListeners = new List<Action>();
        private static bool closePanel;
        internal static bool PanelOpen;

        static KongregateManager()
        {
            PlayerLoop.OnReset += () =>
            {
                readyListeners.Clear();
                closePanel = false;
                PanelOpen = false;
                eventGameAuthChanged = null;
                eventClosePanel = null;
                eventPanelMessage = null;
            };
        }

        public static event Action eventReady
        {
            add { readyListeners.Add(value); }
            remove { readyListeners.Remove(value); }
        }

        public static event Action eventGameAuthChanged;
        public static event Action eventClosePanel;
        public static event Action<string, string> eventPanelMessage;

        internal static void RaisePanelMessage(string eventName, string payload)
        {
            eventPanelMessage?.Invoke(eventName, payload);
        }

        internal static void RaiseGameAuthChanged()
        {
            eventGameAuthChanged?.Invoke();
        }

        internal static void ClosePanelAfterUpdate()
        {
            closePanel = true;
        }

        internal static void Update(bool ready)
        {
            if (ready && readyListeners.Count > 0)
            {
                Action[] listeners = readyListeners.ToArray();
                readyListeners.Clear();
                foreach (Action listener in listeners) listener();
            }
            if (closePanel)
            {
                closePanel = false;
                PanelOpen = false;
                Debug.Log("[Kongregate] panel closed");
                eventClosePanel?.Invoke();
            }
        }
    }
}
