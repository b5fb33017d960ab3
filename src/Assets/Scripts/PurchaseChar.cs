using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class PurchaseChar : MonoBehaviour {
	public Transform boxMoney;

	public void Purchase () {
		int n = SelectCharacter.currentSelectedCharacter;

		//Definir precio y llave para guardar
		string lockKey = CharDetails.charLockName[n];
		int price = CharDetails.price[n];

		//Obtener balance
		int balance = PlayerPrefs.GetInt(CharDetails.bankBalance) / CharDetails.standardSaveMultiplier;

		//Si alcanza, desbloquear y elegir el personaje
		if (balance >= price) {
			Bank.manager.SpendMoney(price);
			PlayerPrefs.SetInt(lockKey, 1);
			SelectCharacter.manager.SelectThis(n);
			SelectCharacter.manager.characterChecks[n].SetActive(true);

			//ANALYTICS
			string eventName = "Character_Unlocked";

			Dictionary<string,object> parameters = new Dictionary<string, object>( );
			parameters.Add("currency", true);

			//CREATE EVENT
			Analytics.CustomEvent(eventName, parameters);
		}
	}
}
