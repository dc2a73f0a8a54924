/*
 * Switches between the menu and in-game panels and shows the number of shots left. StartGame
 * begins a round by passing control on to GameController.
 */
using UnityEngine;
using TMPro;

public class UIController : MonoBehaviour
{
    public static UIController instance;

    public GameObject menuPanel;
    public GameObject ingamePanel;

    public TextMeshProUGUI shootCount;

    private void Awake()
    {
        instance = this;
    }

    public void StartGame()
    {
        menuPanel.SetActive(false);
        ingamePanel.SetActive(true);

        GameController.instance.StartGame();
    }

    public void UpdateShootCount(int count)
    {
        // For three shots this shows "x3".
        shootCount.text = "x" + count;
    }

    public void GoToMainMenu()
    {
        menuPanel.SetActive(true);
        ingamePanel.SetActive(false);
    }
}
