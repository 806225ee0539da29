/*
 * Holds one snapshot of the browsing state: selected category, search text and view type, built
 * from values or copied from another snapshot.
 */
using System;
using LitJson;
using UnityEngine;

[System.Serializable]
public class State
{
	public bool isCategorySelected;
	public string activeCategory;
	public bool isSearchActive;
	public string activeSearch;

	public ViewType activeView;
	
	/// <summary>
	/// The flag is false on every new instance, so the "ALL" and empty-search defaults are always
	/// assigned and then overwritten by the arguments below.
	/// </summary>
	private bool ConstructorInitializers_GalvoDex_Models_State;
	public State(bool isCategorySelected, string activeCategory, bool isSearchActive, string activeSearch, ViewType activeView)
	{
		if(!ConstructorInitializers_GalvoDex_Models_State) {
			this.activeCategory = "ALL";
			this.activeSearch = string.Empty;
			ConstructorInitializers_GalvoDex_Models_State = true;
		}
		
		this.isCategorySelected = isCategorySelected;
		this.activeCategory = activeCategory;
		this.isSearchActive = isSearchActive;
		this.activeSearch = activeSearch;
		this.activeView = activeView;
	}	
	
	/// <summary>
	/// Copies each field from otherState.
	/// </summary>
	public State(State otherState)
	{
		if(!ConstructorInitializers_GalvoDex_Models_State) {
			this.activeCategory = "ALL";
			this.activeSearch = string.Empty;
			ConstructorInitializers_GalvoDex_Models_State = true;
		}
		
		this.isCategorySelected = otherState.isCategorySelected;
		this.activeCategory = otherState.activeCategory;
		this.isSearchActive = otherState.isSearchActive;
		this.activeSearch = otherState.activeSearch;
		this.activeView = otherState.activeView;
	}
}
