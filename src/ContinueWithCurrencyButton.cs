/*
 * Rechecked on each enable: when the player can afford Global.continueGameCost, the button is
 * enabled and labelled with the price; otherwise it is disabled with a prompt to earn lugnuts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueWithCurrencyButton : MonoBehaviour
{
    public Text buttonText;
    Button button;
	void OnEnable(){
		if(button == null){
			// The Button is fetched on the first enable and then reused.
			button = GetComponent<Button>();
		}
        if (Inventory.LugnutCount() < Global.continueGameCost)
        {
            buttonText.text = "EARN LUGNUTS TO CONTINUE";
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
            buttonText.text = "USE " + Global.continueGameCost + " LUGNUTS TO CONTINUE";
        }
    }
}
