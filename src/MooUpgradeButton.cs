/*
 * Upgrade button. setAvailable records the flags and price, renames the object after its state
 * (such as "available_unaffordable_unbought") and writes the label. A click sends functionString
 * up the hierarchy with this button as the argument.
 */
using UnityEngine;

public class MooUpgradeButton : MooButton {
    
	
	public bool isAvailable;
	public bool isAffordable;
	public bool isBought;
    public int hike;
    public int price;
    public int upgradeIndex;
	
	public MooSubText myText;

    string defaultValue = "defaultValue";

    public override void Start()
    {
        base.Start();
        findMyText();
    }

	void findMyText()
	{
		if (myText == null)
		{
		}
	}
	
	/// <summary>
	/// This lets a parent point the click message at a different handler and index.
	/// </summary>
	public void overrideFuntions(string newFunction, int newIndex)
	{
		functionString = newFunction;
		upgradeIndex = newIndex;
	}

    public override void performClick()
    {
        SendMessageUpwards(functionString, this);
    }
	
	public void setAvailable(bool inAvailable, bool inAffordable, bool inBought, int inHike, int inPrice)
	{
		isAvailable = inAvailable;
		isAffordable = inAffordable;
		isBought = inBought;
        hike = inHike;
        price = inPrice;
		
		findMyText(); 
		
		// Without a label, the values are kept but the name and text stay as they were.
		if (myText == null)
		{
			Debug.Log("Skipping hidden button " + name);
			return;
		}
		
		if (inAvailable) name = "available"; 
		else name = "unavailable";
		
		if (inAffordable) name +=  "_affordable"; 
		else name +=  "_unaffordable";
		
		if (inBought) name +=  "_bought"; 
		else name +=  "_unbought";
		
		string outString = string.Empty;
		
		if (isBought)
		{
			myText.text = (defaultValue);
		} else
		{
			if (isAvailable)
			{
				// The price shows green when affordable and red when not.
				if (isAffordable)
				{
					outString += TT.blue("$") + TT.green(TT.formatLargeCurrency(price));
				} else
				{
					outString += TT.blue("$") + TT.red(TT.formatLargeCurrency(price));
				}
			}
			else
			{
				outString += TT.grey( "Locked");
			}
			
			myText.text = outString;
		}
	}
}
