/*
 * Static text helpers: the colour functions wrap text as [RRGGBB]text[-], and the number helpers
 * format integer prices with the current culture's group separator, scale distances to one decimal
 * place, and abbreviate large amounts from the grouped price text.
 */
using UnityEngine;

public class TT : MonoBehaviour {
	
	public static string startTag = "[";
	public static string endStartTag = "]";
	public static string closeTag = "[-]";
	
	// inserts tags for color sections based on the static functions below.
	public static string blue(string inString){ return startTag+"DFC960"+endStartTag+inString+closeTag; }
	public static string realBlue(string inString){ return startTag+"DFC960"+endStartTag+inString+closeTag; }
	public static string black(string inString){ return startTag+"000000"+endStartTag+inString+closeTag; }
	public static string white(string inString){ return startTag+"FFFFFF"+endStartTag+inString+closeTag; }
	public static string slate(string inString){ return startTag+"181818"+endStartTag+inString+closeTag; }
	public static string grey(string inString){ return startTag+"666666"+endStartTag+inString+closeTag; }
	public static string green(string inString){ return startTag+"40EE40"+endStartTag+inString+closeTag; }
	public static string red(string inString){ return startTag+"F83636"+endStartTag+inString+closeTag; }

	// puts comma's in the price in the right location for current culture
	public static string price(int inVal){
		string seperator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
		string workWith = inVal.ToString();
		string result = string.Empty;
		// Walks the digits right to left and puts the separator before every third digit from the
		// right, unless that digit is the first one or follows the minus sign; -1234 becomes
		// -1,234 and -123 stays -123.
		for(int i = workWith.Length-1;i >= 0;i--)
		{
			result = workWith[i] + result;
			if((workWith.Length-i)%3 == 0 && i > 0 && workWith[i-1] != '-')
				result = seperator + result;
		}
		return result;
	}

	// scales the value to display units with one decimal place
	public static string formatDistance(float inVal){
		// The net scale is 0.4, so 25 gives 10, which formats as 10 and is padded to 10.0; zero
		// formats as an empty string and returns .0. The culture's decimal separator is used.
		float newVal = inVal * 0.1f;
		string str = string.Format("{0:##,###.#}", newVal * 4);
		string decimalChar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		if(str.IndexOf(decimalChar) == -1){
			str += decimalChar + "0";
		}
		return str;
	}

	// takes big currency, and turns 1,234,456 into 1.2m
	public static string formatLargeCurrency(int inVal){
		string priceWithCommas = price(inVal);
		// we can guess that our currency has similar separators in it's number format to the original vbl one
		string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
		string decimalChar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
		// Splitting the grouped text gives one piece per group, so 1234567 yields 1, 234 and 567.
		string[] workWith = priceWithCommas.Split(separator[0]);
		if(workWith.Length > 1)
		{
			string newNum = workWith[0];
			// Adds one tenth digit from the next group unless that digit is zero: 1,234,567
			// becomes 1.2m, while 1,034 becomes 1k.
			if(workWith[1][0].ToString() != "0" )
			{
				newNum = newNum + decimalChar + workWith[1][0];
			}
			
			// return the number and measurement in thousands.
			string thousand = "bazillions";
			// An int has at most four groups, so only k, m and b are reachable.
			switch(workWith.Length)
			{
			case 2:
				thousand = "k";
				break;
			case 3:
				thousand = "m";
				break;
			case 4:
				thousand = "b";
				break;
			case 5:
				thousand = "t";
				break;
			case 6:
				thousand = "q";
				break;
			}
			return newNum + thousand;
		}
		// Values below a thousand have no separator and come back unchanged.
		return priceWithCommas;
	}

	// just for testing
	public static void testNumberFormat()
	{
	}
}
