/*
 * Handles the back key in three steps. The first Escape release shows Chartboost's more-apps
 * screen and arms quitting, the next opens QuitMessage, and one more while it is open quits the
 * application. Closing the message returns to the first step.
 */
using UnityEngine;

public class HardBackActions : MonoBehaviour
{
    public GameObject QuitMessage;
    public bool IsQuit;

    public void OnQuitMessageClose()
    {
        Debug.Log("OnQuitmessageClose");
        QuitMessage.SetActive(false);
        IsQuit = false;
    }

    public void OnQuit()
    {
        Debug.Log("OnQuit");
        Application.Quit();
    }

    public void Update()
    {
        //если нажата клавиша назад
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (IsQuit)
            {
                if (QuitMessage.activeSelf)
                    OnQuit();
                else
                   QuitMessage.SetActive(true);
            }
            else
            {
                IsQuit = true;
                Chartboost.ShowMoreApps();

            }
        }

    }
}
