/*
 * Holds the round state: whether the game is in the menu or in play, how many shots are left and
 * how many target balls remain in the loaded level. StartGame fills both counters from
 * LevelController. BallController reports each shot and each stop, and TargetBall reports each
 * hit. When no targets remain, the game moves to the next level after one second. Running out of
 * shots while targets remain reloads the same level and returns to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public enum GameState
{
    Menu,
    Ingame
}

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public GameState gameState;

    int ballCountByLevel;
    int shootCount;

    private void Awake()
    {
        instance = this;
        GameAnalytics.Initialize();
    }

    private void Start()
    {
        gameState = GameState.Menu;
        LevelController.instance.LoadCurrentLevel();

        Debug.Log(LevelController.instance.GetCurrentBallCountByLevel());
    }

    public void StartGame()
    {
        // The state changes to Ingame half a second later, so BallController ignores input until
        // then.
        StartCoroutine(ChangeGameState());
        ballCountByLevel = LevelController.instance.GetCurrentBallCountByLevel();
        shootCount = LevelController.instance.GetShootCountByLevel();

        //ResetPosition Ball
        BallController.instance.ResetPosition();
        //update UI
        UIController.instance.UpdateShootCount(shootCount);
    }

    IEnumerator ChangeGameState()
    {
        yield return new WaitForSeconds(.5f);
        gameState = GameState.Ingame;
    }

    public void BallDestroy()
    {
        // Called once per target, because TargetBall guards its report with willDestroy.
        ballCountByLevel--;

        if(ballCountByLevel <= 0)
        {
            Debug.Log("current level passed");

            StartCoroutine(LevelSuccessfulAnim());
        }

    }


    IEnumerator LevelSuccessfulAnim()
    {
        yield return new WaitForSeconds(1f);

        gameState = GameState.Menu;

        // Raises the stored level before loading, so LoadCurrentLevel instantiates the next level.
        LevelController.instance.LevelSuccessful();
        LevelController.instance.LoadCurrentLevel();
        BallController.instance.ResetPosition();
        UIController.instance.GoToMainMenu();
    }

    public void BallShoot()
    {
        shootCount--;
        UIController.instance.UpdateShootCount(shootCount);
    }
    public bool CanShoot()
    {
        if (shootCount > 0)
        {
            return true;
        }
        return false;
    }

    public void BallStop()
    {
        // If the last target was hit during the final shot, ballCountByLevel is already 0 and no
        // game over happens.
        if (shootCount <= 0 && ballCountByLevel > 0)
        {
            Debug.Log("GameOver");
            //GameOver
            gameState = GameState.Menu;
            UIController.instance.GoToMainMenu();
            LevelController.instance.LoadCurrentLevel();
            AdManager.instance.showAd();
        }
    }
}
