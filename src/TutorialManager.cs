/*
 * Steps through a tutorial of four help boxes. Each InvokeTutorial call raises TutorialEvent, and
 * TutorialTick, which Start subscribes to that event, advances tutorialCount and shows the
 * matching box. Showing the last box also starts enemy spawning through TutorialSpawnManager.
 * SetTutorialBool rewinds the count and puts the match into tutorial mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class TutorialManager : Manager<TutorialManager>
{
    bool isTutorialMode;
    int tutorialCount;
    /// <summary>
    /// Must hold at least four entries, because TutorialTick indexes it from 0 to 3.
    /// </summary>
    [SerializeField] List<GameObject> HelpBoxes = new List<GameObject>();
    public delegate void ReturnDelegate();
    public event ReturnDelegate TutorialEvent;

    public bool IsTutorialMode
    {
        get { return isTutorialMode; }
        set { isTutorialMode = value; }
    }
    public int TutorialCount
    {
        get { return tutorialCount; }
        set { tutorialCount = value; }
    }

    void Start()
    {
        tutorialCount = -1;
        TutorialEvent += TutorialTick;
        isTutorialMode = false;
    }

    void TutorialTick()
    {
        // The count runs from -1 to 4. Starting at -1, the first four ticks show boxes 0, 1, 2 and
        // 3. The fifth tick hides them all and sets the count to 0, so the tick after that shows
        // box 1 rather than box 0.
        tutorialCount += 1;

        switch (tutorialCount)
        {
            case 0:
                HelpBoxes[0].SetActive(true);
                HelpBoxes[1].SetActive(false);
                HelpBoxes[2].SetActive(false);
                HelpBoxes[3].SetActive(false);
                break;
            case 1:
                HelpBoxes[0].SetActive(false);
                HelpBoxes[1].SetActive(true);
                HelpBoxes[2].SetActive(false);
                HelpBoxes[3].SetActive(false);
                break;
            case 2:
                HelpBoxes[0].SetActive(false);
                HelpBoxes[1].SetActive(false);
                HelpBoxes[2].SetActive(true);
                HelpBoxes[3].SetActive(false);
                break;
            case 3:
                HelpBoxes[0].SetActive(false);
                HelpBoxes[1].SetActive(false);
                HelpBoxes[2].SetActive(false);
                HelpBoxes[3].SetActive(true);
                Manager<TutorialSpawnManager>.Instance.StartSpawning();
                break;
            case 4:
                HelpBoxes[0].SetActive(false);
                HelpBoxes[1].SetActive(false);
                HelpBoxes[2].SetActive(false);
                HelpBoxes[3].SetActive(false);
                tutorialCount = 0;
                break;
        }
    }

    public void InvokeTutorial()
    {
        // TutorialEvent stays null until Start subscribes TutorialTick, so calling this before
        // Start throws NullReferenceException.
        TutorialEvent();
    }

    public void SetTutorialBool()
    {
        // Setting -1 makes the next InvokeTutorial call show box 0.
        tutorialCount = -1;
        isTutorialMode = true;
        IngameMatch.GameMode = GameMode.Tutorial;
    }

    void Update()
    {
    }
}
