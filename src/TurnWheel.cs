/*
 * Records when a chest button was pressed and disables the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnWheel : MonoBehaviour {

    public Button chestButton;

    // Use this for initialization
    void Start () {

        chestButton = GetComponent<Button>();
    }

    public void ChestClick()
    {
            // Ticks are stored as text because PlayerPrefs has no long type; DateTime.Now is local
            // time.
            PlayerPrefs.SetString("LastChestOpen", System.DateTime.Now.Ticks.ToString());
            chestButton.interactable = false;
            Debug.Log("LastChestOpen" + System.DateTime.Now.Ticks.ToString());
        

    }
    // Update is called once per frame
    void Update () {
    }
}
