using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectCharacter : MonoBehaviour
{
    public static SelectCharacter manager;

    public static int currentSelectedCharacter;

    public GameObject[] characterChecks;

    void Awake()
    {
        manager = this;

        //Mostrar os personagens que o jogador já tem
        for (int i = 0; i < characterChecks.Length; i++)
        {
            characterChecks[i].SetActive(isOwned(i));
        }
    }

    bool isOwned(int n)
    {
        return CharDetails.price[n] == 0 || PlayerPrefs.GetInt(CharDetails.charLockName[n]) == 1;
    }

    public void SelectThis(int n)
    {
        currentSelectedCharacter = n;
        IAPmanager.characterToPurchase = IAPmanager.characters[n];

        Debug.Log("<color=cyan>Selected character: " + CharDetails.name[n] + "</color>", gameObject);

        //O preço em ouro e na loja, só para quem ainda não o tem
        Transform boxMoney = GetComponent<PurchaseChar>().boxMoney;
        boxMoney.gameObject.SetActive(!isOwned(n));
        boxMoney.GetChild(0).GetComponent<Text>().text = CharDetails.price[n] + " " + LanguageDictionary.stringList["GOLD"] + "\n" + IAPmanager.instance.characterPrice(n);

        //Se já é dele, jogar com ele
        if (isOwned(n))
        {
            PlayerPrefs.SetInt("chosenChar", n);
            SceneManager.LoadScene(0);
        }
    }
}
