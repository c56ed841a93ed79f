/*
 * Loads the inventory scene, plays its entry sound and records the inventory tip as shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InventoryScreen : MonoBehaviour {

    public void OpenInventoryScreen()
    {
		SceneLoader.LoadScene ("NewInventoryScene");
		FindObjectOfType<MainSceneSounds>().PlayEnterInventoryScreen();

        Singleton<TipsService>.Instance.EnterInventory_Shown();
    }

}
