/*
 * Turns a server response that must be a list into an NDHudIconsStore of HudIconData entries.
 * ValidateResponse checks only the outer list shape. ProcessJSON filters each node twice:
 * ValidateNode first, then HudIconData.IsValid, and only nodes passing both are kept.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated {
	[System.Obsolete]
	public class NDHudIcons : BPNetworkData {
		/// <summary>
		/// A node needs every one of these keys (values may still be null); a node missing any one
		/// is skipped without a log.
		/// </summary>
		private string[] requiredKeys = new string[] { 
				"reference",
				"icon_type",
				"icon_path",
				"icon_text",
				"anim_trigger",
				"resource_reference",
				"active",
				"is_online_only",
				"shows_timer",
				"is_timed_by_resource",
				"resource_type",
				"hud_action",
				"start",
				"end",
				"sort_order"
		};
		
		public NDHudIcons() {	
		}
		
		protected override bool ValidateResponse(ref object response) {
			List<object> outerList = response as List<object>;
			if(outerList == null) {
				Debug.LogError( "NDHudIcon response data was invalid." );
				return false;
			}
			return true;
		}
		
		public override string GetDataName() {
			return "nd_hud_icons";
		}
		
		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			NDHudIconsStore newHudStore;
			// The store is assigned to the out parameter before any check, so the false return
			// below still hands back an empty store.
			newDataStore = newHudStore = new NDHudIconsStore();
			
			List<object> list = response as List<object>;
			if(list == null) {
				Debug.LogError( "NDHudIconData response data was invalid." );
				return false;
			}
			
			foreach(object node in list)
			{
				// A node that is not a dictionary becomes null here, and ValidateNode rejects it.
				Dictionary<string, object> hudNode = node as Dictionary<string, object>;
				if(ValidateNode(hudNode)) {
					HudIconData hudData = new HudIconData(hudNode);
					if(hudData.IsValid()) {
						newHudStore.hudIcons.Add(hudData);
					}
				}
				
			}
			
			return true;
		}
		
		protected override NetworkDataStore GenerateEmptyData() {
			return new NDHudIconsStore();
		}
		
		private bool ValidateNode(Dictionary<string, object> node) {
			
			if(node == null) {
				return false;
			}
			
			foreach(string key in requiredKeys) {
				if(!node.ContainsKey(key)) {
					return false;
				}
			}
			
			return true;
		}
	}
}
