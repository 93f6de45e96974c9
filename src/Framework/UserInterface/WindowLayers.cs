/*
 * Defines a window layer item that carries a history mode and an order, with static accessors for
 * the layer collection and six particular layers. The collection is looked up in EnumRegistry by a
 * key string, and each layer is fetched from that collection by its own key. Every accessor keeps
 * its result in a static field, so once a lookup returns non-null, later calls skip the registry.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	public class WindowLayer : EnumItem
	{
		/// <summary>
		/// Set through Unity serialization; HistoryMode exposes it read-only.
		/// </summary>
		[SerializeField] private LayerHistoryMode historyMode;
		
        public LayerHistoryMode HistoryMode => historyMode;
        public int Order => order;
        
        private static WindowLayers values;
        /// <summary>
        /// Hides the base Values so the collection comes back typed as WindowLayers; the explicit
        /// cast throws if the registry holds another type under this key.
        /// </summary>
        public static new WindowLayers Values
        {
            get
            {
                // A null lookup is not cached, so the registry is queried again on the next
                // access.
                if(values == null) values = (WindowLayers)EnumRegistry.GetEnum("aa4635ed89982ca4da94f45cd9bf210a");
                return values;
            }
        }
        
        private static WindowLayer background;
        public static WindowLayer Background
        {
            get
            {
                // While Values is null this returns null without caching it and retries on later
                // calls; the other layer accessors follow the same pattern.
                if(background == null && Values != null) background = (WindowLayer)Values.GetEnumItem("bc60753cff7064f38a5ac504cd45bafd");
                return background;
            }
        }
        
        private static WindowLayer defaultOverlay;
        public static WindowLayer DefaultOverlay
        {
            get
            {
                if(defaultOverlay == null && Values != null) defaultOverlay = (WindowLayer)Values.GetEnumItem("9140241f9e3481747a26131d8b51bc15");
                return defaultOverlay;
            }
        }
        
        private static WindowLayer popup;
        public static WindowLayer Popup
        {
            get
            {
                if(popup == null && Values != null) popup = (WindowLayer)Values.GetEnumItem("9360e3302096a874684d8f2e69f43772");
                return popup;
            }
        }
        
        private static WindowLayer tutorial;
        public static WindowLayer Tutorial
        {
            get
            {
                if(tutorial == null && Values != null) tutorial = (WindowLayer)Values.GetEnumItem("48d79ee3f57e04d8ca939c21724b5aa1");
                return tutorial;
            }
        }
        
        private static WindowLayer infoPopup;
        public static WindowLayer InfoPopup
        {
            get
            {
                if(infoPopup == null && Values != null) infoPopup = (WindowLayer)Values.GetEnumItem("a4071c0018ffcc0439209b1ef63fe68e");
                return infoPopup;
            }
        }
        
        private static WindowLayer cursor;
        public static WindowLayer Cursor
        {
            get
            {
                if(cursor == null && Values != null) cursor = (WindowLayer)Values.GetEnumItem("8b04ed0a2ace4bc4caa2c0e9046b0ea6");
                return cursor;
            }
        }
	}
	
	/// <summary>
	/// Asset type that holds the WindowLayer items and is created from the GUI/Layers menu.
	/// </summary>
	[CreateAssetMenu(menuName = "GUI/Layers", fileName = "WindowLayers")]
	public class WindowLayers : Enum<WindowLayer>
	{
	}
}
