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
	
	private bool ConstructorInitializers_GalvoDex_Models_State;
	public State(bool iCS, string aC, bool iSA, string aS, ViewType aV)
	{
		if(!ConstructorInitializers_GalvoDex_Models_State) {
			this.activeCategory = "ALL";
			this.activeSearch = string.Empty;
			ConstructorInitializers_GalvoDex_Models_State = true;
		}
		
		this.isCategorySelected = iCS;
		this.activeCategory = aC;
		this.isSearchActive = iSA;
		this.activeSearch = aS;
		this.activeView = aV;
	}	
	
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
