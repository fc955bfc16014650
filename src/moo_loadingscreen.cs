/*
 * Loading screen. popUp picks a loading hint and shows a wind warning for listed levels. didPopUp
 * starts a two-second countdown, and FixedUpdate calls LevelManager.continueLoading when it runs
 * out, but only while the menu is up.
 */
using UnityEngine;
using System.Collections.Generic;

public class Moo_LoadingScreen : MooMenu {
	
	public MooSubText loadingHint;
	public MooSubText windHint;
	
	float downCounter = 0f;
	
	
	public Moo_LoadingScreen() {

	}
	
	
	public static void show(){
		MooManager.show("moo_loading");
	}
	
	public override void didPopUp() {
		downCounter = 2f;
	}
	
	public override void popUp() {
		base.popUp();
		
		int totalNumberOfHints = 10;
		
		// Random.value lies in [0, 1], so this gives 0 to 9; e.g. 0.37 gives 3. An exact 1 would
		// give 10, which falls into the default case along with 0.
		int hintType = Mathf.FloorToInt(  Random.value * totalNumberOfHints);
		string hintString = "";
		
		// For cached levels 0 to 5 the hint is fixed to the matching case instead of random, and
		// level 0 gets the default hint.
		if(LevelManager.levelCache == 0){hintType = 0;}
		if(LevelManager.levelCache == 1){hintType = 1;}
		if(LevelManager.levelCache == 2){hintType = 2;}
		if(LevelManager.levelCache == 3){hintType = 3;}
		if(LevelManager.levelCache == 4){hintType = 4;}
		if(LevelManager.levelCache == 5){hintType = 5;}
		
		switch(hintType){
			case 1:
					hintString = "记住，你可以使用触摸或倾斜控制!"; break;
			case 2:
					hintString = "小心!有些关卡是有风的!"; break;
			case 3:
					hintString = "接近起点的水平是更好的练习!"; break;
			case 4:
					hintString = "小心树木!"; break;
			case 5:
					hintString = "想要更多的水平?评价应用程序，让我们知道!"; break;
			case 6:
					hintString = "如果你迷路了，记得检查雷达!"; break;
			case 7:
					hintString = "有时向后飞更快!"; break;
			case 8:
					hintString = "尽量配合风速!"; break;
			case 9:
					hintString = "尽量轻轻地着陆!"; break;
			default:
					hintString = "不同的相机角度可能更容易!"; break;
		}
		
		loadingHint.text = hintString;
		
		List<int> levelsWithWind = new List<int>(){
			8,
			14,
			17,
			19,
			21,
			23,
			25,
			28,
			29,
			30
		};
		
		
		// levelCache + 1 is looked up in the list, so a levelCache of 7 matches the entry 8 and
		// turns the wind text on; otherwise the text is hidden.
		if(levelsWithWind.IndexOf(LevelManager.levelCache+1) >= 0){
			
			
			windHint.gameObject.SetActive(true);
			windHint.text = "天气是 " + TT.blue("大风") + "!";
		} else {
			windHint.gameObject.SetActive(false);
		}
		
	}
	
	void FixedUpdate(){
		// Counts down only while the menu is in its up state. Inside FixedUpdate, Time.deltaTime
		// is the fixed step, so 2 seconds is about 100 steps at 0.02 s.
		if(state == stateType.state_up && downCounter > 0f){
			downCounter -= Time.deltaTime;
			
			// Clamped to 0 so that continueLoading runs once per countdown.
			if(downCounter <= 0f){downCounter = 0f;
				LevelManager.continueLoading();
				
			}
		}
	}
	
	public override void safeUpdate() {
		
	}
	
}
