/*
 * Drives the plate-buying screen. Input changes and grid selection each call UpdatePlate, which
 * copies the typed text onto the selected model's labels, then UpdatePrice, which prices the plate
 * and, through canPurchase, shows or hides the buy button and a status message. Purchase runs
 * canPurchase again, adds the new plate to the cached list, hands it to the selected
 * PlateInformations, rewrites the whole list to player prefs and deducts the price from the stored
 * money. Purchased plates are stored as one space-separated string of unique codes, and each code
 * has its own set of suffixed keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberPlateSystem : MonoBehaviour {

	public int palindromeMultiplierForCode = 2;
	public int pricePerCode = 200;
	public int palindromeMultiplierForNumber = 2;
	public int pricePerNumber = 500;
	public bool validate = false;
	
	public UIInputDynamic plateCode;
	public UIInputDynamic plateNumber;
	public UILabelDynamic platePrice;
	public UILabelDynamic message;
	
	/// <summary>
	/// Set by UpdatePrice and read by canPurchase and Purchase, so the price must be recomputed
	/// before buying; it keeps its old value when validation makes UpdatePrice return early.
	/// </summary>
	public int finalPrice;
	
	public string PurchasedPlatesKey = "PurchasedPlates";
	
	public UIGridSelected grid;
	
	public GameObject buyButton;
	
	/// <summary>
	/// Loaded from prefs by whichever of Start, Purchase or canPurchase runs first, then kept in
	/// memory and appended to on each purchase.
	/// </summary>
	private List<PlateData> purchasedPlates;
	//--------------------------------------------------------------
	void Start() 
	{
		if(purchasedPlates == null)
		{
			purchasedPlates = getPurchasedPlates(PurchasedPlatesKey);
		}
		
		plateCode.text = string.Empty;
		plateNumber.text = string.Empty;
		
		platePrice.enabled = false;
		platePrice.TextKey = string.Empty;
		platePrice.enabled = true;
		
		UpdatePlate();
		UpdatePrice();
	}
	//--------------------------------------------------------------
	public void OnInputChanged(char c)
	{
		if(!Manager.Instance.Release)
			Debug.Log("test Char...: " + c);
		UpdatePlate();
		UpdatePrice();
	}
	//--------------------------------------------------------------
	public void OnSelectItem(GameObject selectedPlate)
	{
		UpdatePlate();
		UpdatePrice();
	}
	//--------------------------------------------------------------
	public void Purchase()
	{
		// canPurchase also updates the message and the button, so a refused purchase leaves its
		// reason on screen.
		if(!canPurchase())
			return;

		if(purchasedPlates == null)
		{
			purchasedPlates = getPurchasedPlates(PurchasedPlatesKey);
		}
		
		GameObject selected = grid.Selected;
		
		PlateInformations pInfo = selected.GetComponent<PlateInformations>();
		
		// The selected grid item needs a PlateInformations with plate data set, because model and
		// type are copied from it below.
		PlateData pData = null;
		if(pInfo)
			pData = pInfo.getPlateData();
		
		PlateData myplate = new PlateData();
		myplate.code = plateCode.text;
		myplate.number = plateNumber.text;
		myplate.model = pData.model;
		myplate.type = pData.type;
		myplate.price = finalPrice;
		purchasedPlates.Add(myplate);
		// The bought plate is the one the selected model holds from now on (its "use" button saves it).
		pInfo.setPlateData(myplate);
		
		var parameters = new Dictionary<string, string>();
		parameters.Add( "Code", myplate.code);
		parameters.Add( "Number", myplate.number);
		parameters.Add( "Model", myplate.model);
		parameters.Add( "Price", myplate.price.ToString() );

		AppEngineUtility.logEvent("Purchased Plate Code=" + myplate.code + ", Purchased Plate Number=" + myplate.number +
		                          ", Purchased Plate Model=" + myplate.model + ", Purchased Plate price=" + myplate.price.ToString());
		
		// The whole list is written again each time, so every earlier plate's keys are rewritten
		// along with the new one.
		string out_str = setPurchasedPlates(PurchasedPlatesKey,purchasedPlates);
		
		if(!Manager.Instance.Release)
			Debug.Log("All Plates: " + out_str);
		
		message.color = new Color(0,1,0,1);
		message.enabled = false;
		message.TextKey = "Purchased";
		message.enabled = true;
		message.gameObject.SetActiveRecursively(true);
		
		//update buy button
		if(buyButton)
		{
			// The button is hidden after buying because the same code and number now count as
			// already purchased.
			buyButton.SetActiveRecursively(false);
		}
		
		// The stored money is reduced only after the plate is saved; canPurchase has already
		// checked that it covers finalPrice. S5 accumulates the money spent.
		int totalMoney = PlayerPrefsWrapper.GetInt("Money", 0);
		totalMoney -= finalPrice;
		PlayerPrefsWrapper.SetInt("Money", totalMoney);
		int moneySpent = PlayerPrefsWrapper.GetInt("S5", 0);
		PlayerPrefsWrapper.SetInt("S5",moneySpent+finalPrice);
		PlayerPrefsWrapper.SetInt("A41",1);
		
		PlayerPrefsWrapper.Save();
	}
	//--------------------------------------------------------------
	bool canPurchase()
	{
		if(purchasedPlates == null)
		{
			purchasedPlates = getPurchasedPlates(PurchasedPlatesKey);
		}
		
		foreach(PlateData pdata in purchasedPlates)
		{
			// The key is rebuilt from the current inputs the same way PlateData.getUniqueCode
			// builds it, so inputs that differ only in letter case match. For example, code "AB"
			// with number "12" and code "ab" with number "12" both hash "ab12".
			int code = PlateData.stableHash(plateCode.text.ToLower()+plateNumber.text.ToLower());
			int checkCode = Mathf.Abs(code);
			string checkKey = checkCode.ToString();
			
			if(checkKey == pdata.getUniqueCode())
			{
				message.color = new Color(1,0,0,1);
				message.enabled = false;
				message.TextKey = "Already purchased";
				message.enabled = true;
				message.gameObject.SetActiveRecursively(true);
				
				//update buy button
				if(buyButton)
				{
					buyButton.SetActiveRecursively(false);
				}
				
				return false;
			}
		}
		
		// A price equal to the stored money is allowed; only a strictly larger price is refused.
		int money = PlayerPrefsWrapper.GetInt("Money", 0);
		if(finalPrice > money)
		{
			message.color = new Color(1,0,0,1);
			message.enabled = false;
			message.TextKey = "Not Enough Money";
			message.enabled = true;
			message.gameObject.SetActiveRecursively(true);
			
			//update buy button
			if(buyButton)
			{
				buyButton.SetActiveRecursively(false);
			}
			
			return false;
		}
		
		//update buy button
		if(buyButton)
		{
			buyButton.SetActiveRecursively(true);
		}
		
		message.enabled = false;
		message.TextKey = string.Empty;
		message.enabled = true;
		message.gameObject.SetActiveRecursively(false);
		
		
		return true;
	}
	//--------------------------------------------------------------
	public static string setPurchasedPlates(string pKey , List<PlateData> pList)
	{
		// Keys are joined with single spaces, so three plates give a string like "k1 k2 k3", which
		// getPurchasedPlates splits back apart. Two plates with the same unique code write to the
		// same suffixed keys, and the later one's values remain.
		string result = string.Empty;
		
		for(int i=0;i<pList.Count;++i)
		{
			PlateData pData = pList[i] as PlateData;
			string key = pData.getUniqueCode();
			PlayerPrefsWrapper.SetString(key + "_Code",pData.code);
			PlayerPrefsWrapper.SetString(key + "_Number",pData.number);
			PlayerPrefsWrapper.SetString(key + "_Model",pData.model);
			PlayerPrefsWrapper.SetString(key + "_Name",pData.name);
			PlayerPrefsWrapper.SetString(key + "_PreviewModel",pData.previewModel);
			PlayerPrefsWrapper.SetString(key + "_Type",pData.getPlateType());
			PlayerPrefsWrapper.SetInt(key + "_Price",pData.price);
			
			if(i==0)
			{
				result += key;
			}
			else
			{
				result += (" " + key);
			}
		}
		
		PlayerPrefsWrapper.SetString(pKey,result);
		PlayerPrefsWrapper.Save();
		
		return result;
	}
	//--------------------------------------------------------------
	public static List<PlateData> getPurchasedPlates(string pKey)
	{
		List<PlateData> result = new List<PlateData>();
		string strKey = PlayerPrefsWrapper.GetString(pKey);
		
		// An empty stored string splits into one empty piece, and doubled spaces leave empty
		// pieces too; the length check skips them, so nothing stored gives an empty list.
		string[] strKeyArray = strKey.Split(' ');
		foreach(string s in strKeyArray)
		{
			if(s.Length > 0)
			{
				PlateData pData = new PlateData();
				pData.code = PlayerPrefsWrapper.GetString(s + "_Code");
				pData.number = PlayerPrefsWrapper.GetString(s + "_Number");
				pData.model = PlayerPrefsWrapper.GetString(s + "_Model");
				pData.name = PlayerPrefsWrapper.GetString(s + "_Name");
				pData.previewModel = PlayerPrefsWrapper.GetString(s + "_PreviewModel");
				pData.price = PlayerPrefsWrapper.GetInt(s + "_Price");
				// Only Long survives the round trip; Special and any other stored text come back
				// as Short.
				pData.setPlateType(PlayerPrefsWrapper.GetString(s + "_Type"));
				
				result.Add(pData);
			}
		}
		
		return result;
	}
	//--------------------------------------------------------------
	bool validatePlateCode()
	{
		return true;
	}
	//--------------------------------------------------------------
	bool validatePlateNumber()
	{
		int num;
		// Any text that int.TryParse accepts passes, including a leading sign such as "-5"; values
		// beyond the int range fail and show the digits-only message.
		bool b = int.TryParse(plateNumber.text,out num);
		if(!b)
		{
			message.color = new Color(1,1,1,1);
			message.enabled = false;
			message.TextKey = "Enter digits only";
			message.enabled = true;
			message.gameObject.SetActiveRecursively(true);
			
			platePrice.enabled = false;
			platePrice.TextKey = string.Empty;
			platePrice.enabled = true;
		}
		return b;
	}
	//--------------------------------------------------------------
	int calculateNumberPrice1(string number)
	{
		// Shorter numbers cost more: one digit gives 10000 and five digits give 100, while an
		// empty number or one of six or more digits gives 0.
		if(number.Length == 1)
		{
			return 10000;
		}
		if(number.Length == 2)
		{
			return 5000;
		}
		
		if(number.Length == 3)
		{
			return 2500;
		}
		
		if(number.Length == 4)
		{
			return 500;
		}
		
		if(number.Length == 5)
		{
			return 100;
		}
		
		return 0;
	}
	//--------------------------------------------------------------
	int calculateNumberPrice2(string number)
	{
		// Adds the same length-based amount a second time only when the number reads the same in
		// both directions, so a palindrome costs double. For example, "121" gives 2500 here plus
		// 2500 from calculateNumberPrice1.
		if(IsPalindrome(number))
		{
			if(number.Length == 1)
			{
				return 10000;
			}
			if(number.Length == 2)
			{
				return 5000;
			}
			
			if(number.Length == 3)
			{
				return 2500;
			}
			
			if(number.Length == 4)
			{
				return 500;
			}
			
			if(number.Length == 5)
			{
				return 100;
			}
		}
		
		return 0;
	}
	//--------------------------------------------------------------
	int calculateCodePrice1(string code)
	{
		// Same scale as for numbers but ten times lower: one character gives 1000, five give 10,
		// and other lengths give 0.
		if(code.Length == 1)
		{
			return 1000;
		}
		if(code.Length == 2)
		{
			return 500;
		}
		
		if(code.Length == 3)
		{
			return 250;
		}
		
		if(code.Length == 4)
		{
			return 100;
		}
		
		if(code.Length == 5)
		{
			return 10;
		}
		
		return 0;
	}
	//--------------------------------------------------------------
	int calculateCodePrice2(string code)
	{
		// Doubles the code price for palindromes in the same way, for example "ABA" gives 250 here
		// plus 250 from calculateCodePrice1.
		if(IsPalindrome(code))
		{
			if(code.Length == 1)
			{
				return 1000;
			}
			if(code.Length == 2)
			{
				return 500;
			}
			
			if(code.Length == 3)
			{
				return 250;
			}
			
			if(code.Length == 4)
			{
				return 100;
			}
			
			if(code.Length == 5)
			{
				return 10;
			}
		}
		
		return 0;
	}
	//--------------------------------------------------------------
	public void UpdatePrice()
	{
		message.enabled = false;
		message.TextKey = string.Empty;
		message.enabled = true;
		message.gameObject.SetActiveRecursively(false);
		
		// With validate off, empty or non-numeric input is priced anyway; an empty field adds 0
		// from both of its price methods.
		if(validate)
		{
			
			if(plateNumber.text.Length == 0 || plateCode.text.Length == 0 || !validatePlateNumber() || !validatePlateCode())
			{
				if(buyButton)
				{
					buyButton.SetActiveRecursively(false);
				}
				if(!Manager.Instance.Release)
					Debug.Log("plateCode or plateNumber is invalid");
				return;
			}
		}
		
		// Worked example: number "7" adds 10000 plus 10000, since a single character is a
		// palindrome, and code "AB" adds 500 plus 0, so finalPrice is 20500.
		finalPrice = 0;
		finalPrice += calculateNumberPrice1(plateNumber.text);
		finalPrice += calculateNumberPrice2(plateNumber.text);
		finalPrice += calculateCodePrice1(plateCode.text);
		finalPrice += calculateCodePrice2(plateCode.text);
		platePrice.enabled = false;
		platePrice.TextKey = finalPrice.ToString();
		platePrice.enabled = true;
		
		// Called for its effect on the buy button and the message; the returned value is not used
		// here.
		canPurchase();
	}
	//--------------------------------------------------------------
	public void UpdatePlate()
	{
		// grid.Selected must be set; a selected item without PlateInformations is left unchanged.
		GameObject selected = grid.Selected;
		
		PlateInformations pInfo = selected.GetComponent<PlateInformations>();
		
		if(pInfo)
		{
			// The selected model needs children named exactly label(code) and label(number), each
			// with a UILabelDynamic.
			Transform labelCode = pInfo.modelObject.transform.FindChild("label(code)");
			Transform labelNumber = pInfo.modelObject.transform.FindChild("label(number)");
			UILabelDynamic uicode = labelCode.gameObject.GetComponent<UILabelDynamic>() as UILabelDynamic;
			UILabelDynamic uinumber = labelNumber.gameObject.GetComponent<UILabelDynamic>() as UILabelDynamic;
			
			// Text longer than maxChars is cut back here. Every handler calls UpdatePlate before
			// UpdatePrice, so the price is computed on the shortened text.
			if(plateCode.text.Length > plateCode.maxChars)
			{
				plateCode.text = plateCode.text.Substring(0,plateCode.maxChars);
			}
			
			uicode.type = UILabelDynamic.Type.None;
			uicode.TextKey = plateCode.text;
			
			if(plateNumber.text.Length > plateNumber.maxChars)
			{
				plateNumber.text = plateNumber.text.Substring(0,plateNumber.maxChars);
			}
			
			uinumber.type = UILabelDynamic.Type.None;
			uinumber.TextKey = plateNumber.text;
		}
	}
	//--------------------------------------------------------------
	private int CountStringOccurrences(string text, string pattern)
	{
	  int count = 0;
	  int i = 0;
	  while ((i = text.IndexOf(pattern, i)) != -1)
	  {
	    i += pattern.Length;
	    count++;
	  }
	  return count;
	}
	//--------------------------------------------------------------
	bool IsPalindrome(string src)
	{
	    // Compares characters from both ends toward the middle, with letter case mattering;
	    // strings of length 0 or 1 count as palindromes.
	    bool retVal = true;
	    for (int i = 0; i < (src.Length/2); i++)
	    {
	        if (src[i] != src[src.Length - i - 1])
	        {
	            retVal = false;
	            break;
	        }
	    }
	    return retVal;
	}
	//--------------------------------------------------------------
}
