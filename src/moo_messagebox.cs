/*
 * Reusable dialog box. A prepare method sets the title, the body, which buttons are visible and
 * the callbacks to run. A button press then closes the box and invokes the callback for that
 * button. The texts and callbacks stay as set until the next prepare call, so each use must
 * prepare before showing.
 */
using UnityEngine;

public class Moo_MessageBox : MooMenu {

	public MooButton btn_yes;
	public MooButton btn_no;
	public MooButton btn_ok;
	
	public MooSubText titleMesh;
	public MooSubText bodyMesh;
	
	
	public delegate void noFunction();
	public noFunction current_no_function;
	
	public delegate void yesFunction();
	public yesFunction current_yes_function;
	
	public delegate void okFunction();
	public okFunction current_ok_function;
	
	
	public Moo_MessageBox() {

	}
	
	public override void safeUpdate() {
	}
	
	public override void buttonPressed(string inString){
		base.buttonPressed(inString);
		
		// The box starts closing before the callback runs, so the callback acts after this menu's
		// popDown.
		popDown(false);
		
		if(inString == "yes"){current_yes_function();}
		if(inString == "no"){current_no_function();}
		if(inString == "ok"){current_ok_function();}

	}
	
	public void prepareOKBox(string inTitle, string inMessage, okFunction inOKFunction){
		// Only the OK button is shown, and the yes and no callbacks are cleared to null.
		current_no_function = null;
		current_yes_function = null;
		current_ok_function = inOKFunction;
		
		titleMesh.text = inTitle;
		bodyMesh.text = inMessage;
		
		btn_no.gameObject.SetActive(false);
		btn_yes.gameObject.SetActive(false);
		btn_ok.gameObject.SetActive(true);
		
	}
	
	public void prepareYesNoBox(string inTitle, string inMessage, noFunction inNoFunction, yesFunction inYesFunction){
		// Yes and no are shown with their callbacks, and the OK callback is cleared.
		current_no_function = inNoFunction;
		current_yes_function = inYesFunction;
		current_ok_function = null;
		
		titleMesh.text = inTitle;
		bodyMesh.text = inMessage;
		
		btn_no.gameObject.SetActive(true);
		btn_yes.gameObject.SetActive(true);
		btn_ok.gameObject.SetActive(false);
		
	}
	
}
