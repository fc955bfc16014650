/*
 * World-select menu. popUp enables the second world's button once completed_4 is set in
 * PlayerPrefs. Every path that picks a world writes LevelManager.currentWorld before next opens
 * level select. The locked and coming-soon choices show an OK box whose callback reopens this
 * menu.
 */
using UnityEngine;

public class Moo_WorldSelect : MooMenu {
	
	public MooSubText txt_info;
	
	public GameObject button2_enabled;
	public GameObject button2_disabled;
	
	public Moo_WorldSelect() {

	}
	
	public static void show(){
		MooManager.show("moo_worldselect");
	}
	
	public override void safeUpdate() {
		
		Persistent.checkEscapeKeyForExitScreen();
		
		if(Input.GetKeyDown(KeyCode.Return)){
			LevelManager.currentWorld = 0;
			next();
		}
		if(Input.GetKeyDown(KeyCode.Space)){
			LevelManager.currentWorld = 0;
			next();
		}
		if(Persistent.inEditor){
			
			if(Input.GetKeyDown(KeyCode.Alpha1)){
				LevelManager.currentWorld = 0;
				next();
			}
			if(Input.GetKeyDown(KeyCode.Alpha2)){
				LevelManager.currentWorld = 1;
				next();
			}
		}
	}
	
	
	public void next(){
		Moo_LevelSelectSimple.show();
	}
	
	public override void safeStart() {
		base.safeStart();
	}

	public override void popUp(){
		
		// The key format matches Moo_LevelPassed, which writes completed_ followed by
		// LevelManager.currentLevelID.
		if(PlayerPrefs.GetInt("completed_4",0) > 0){
			txt_info.text = "级别2 " + TT.blue("解锁啦!");
			button2_enabled.SetActive(true);
			button2_disabled.SetActive(false);
		} else {
			txt_info.text = "完成关卡" + TT.blue("5") + "才能解锁"+ TT.blue("级别2!");
			button2_enabled.SetActive(false);
			button2_disabled.SetActive(true);
		}
		
		
		LevelManager.ClearLevel(false);

		base.popUp();
		
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		if(inString == "back"){
			Moo_Intro.show();
		}
		if(inString == "one"){
			LevelManager.currentWorld = 0;
			next();
		}
		if(inString == "two"){
			LevelManager.currentWorld = 1;
			next();
		}
		
		if(inString == "hi"){
			// In the editor, holding left Shift opens the locked world as if two had been pressed.
			if(Persistent.inEditor && Input.GetKey(KeyCode.LeftShift)){
				buttonPressed("two");
			} else {
				MooManager.self.messageBoxOK("哦不!", "现在还没有解锁!", showAgain);
			}
		}
		if(inString == "three"){
			MooManager.self.messageBoxOK("即将更新!", "更多关卡制作中!", showAgain);
		}
		
	}
	
	/// <summary>
	/// OK callback for this menu's message boxes; it reopens this menu.
	/// </summary>
	void showAgain(){
		show();
	}
	
}
