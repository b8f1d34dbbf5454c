/*
 * Runs the player's paid actions during a level: buying a solved element, buying more time, and
 * earning coins from a reward video. Start pulls every collaborator from rootGO's hierarchy and
 * subscribes to the reward-video result and the countdown's near-zero event, so it must run before
 * either fires. Each paid action checks the shop balance first, removes the coins only after the
 * action is applied, and opens the funding offer screen when the balance is short. Each overlay is
 * shown with a PauseGame(false) call and hidden with a matching PauseGame(true) call.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Analytics;

public class PlayerAtionManager : MonoBehaviour
{ 
    public GameObject rootGO;

    public IHubShop shop;
    public LevelAdController rewardVideo;
    public IPuzzleSolver puzzleSolver;
    public InputManager inputManager;
    public ILevelStatistics<IPuzzleElement> statManager;
    public ICountDownStatMod countDownMod;

    public int solverPrice;
    public int prolongationPrice;
    public int videoRewardAmount;
    public int prolongAmount;

    public Text offerScreenTitleText;
    public Text offerScreenText;
    public GameObject fundingOfferScreen;

    public GameObject timeOverScreen;
    public Text timeOverText;

    // Use this for initialization
    void Start()
    {
        // These lookups overwrite any references set in the Inspector with whatever is found under
        // rootGO.
        shop = rootGO.GetComponentInChildren<IHubShop>();
        puzzleSolver = rootGO.GetComponentInChildren<IPuzzleSolver>();
        statManager = rootGO.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();
        rewardVideo = rootGO.GetComponentInChildren<LevelAdController>();
        inputManager = rootGO.GetComponentInChildren<InputManager>();
        countDownMod = rootGO.GetComponentInChildren<ICountDownStatMod>();
        //sigfup events
        rewardVideo.rewardVideoWatchResult += RewardVideoWatchCompleted;
        // When the countdown nears zero, ShowTimeIsOver decides whether to offer more time.
        countDownMod.NearZeroTimeLeft += ShowTimeIsOver;
    }

    public void SolveElement()
    {
        Analytics.CustomEvent("finishLevel", new Dictionary<string, object>
{
      { "action", "solrqst" }     
});

        if (shop.IsAmountAvailable(solverPrice))
        {
            // Passing null lets the solver choose the element to fix, and the coins are removed
            // right after the request.
            puzzleSolver.SolveElement(null);
            shop.RemoveSilver(solverPrice);

            if (ShortMessageController.inst != null)
            {
                ShortMessageController.inst.ShowMessage("-" + solverPrice + " coins. element solved");
            }
        }
        else
        {
            ShowFundongOfferScreen();
        }
    }

    public void ShowTimeIsOver()
    {
        // Example: with maxPlolong 3, the screen appears after 0, 1 or 2 prolongations; at 3 the
        // countdown simply continues.
        if (countDownMod.prolongCount < countDownMod.maxPlolong)
        {
            timeOverScreen.SetActive(true);
            statManager.PauseGame(false);
        }
        else
        {
            countDownMod.ContinueCountDown();
        }
    }

    /// <summary>
    /// Hiding the screen also resumes the countdown, while ProceedTimeIsOver hides it without
    /// calling ContinueCountDown.
    /// </summary>
    public void HideTimeIsOver()
    {
        timeOverScreen.SetActive(false);
        countDownMod.ContinueCountDown();
        statManager.PauseGame(true);
    }

    public void ProceedTimeIsOver()
    {
        timeOverScreen.SetActive(false);
        statManager.PauseGame(true);
    }

    public void GiveMoreTime()
    {
        Analytics.CustomEvent("finishLevel", new Dictionary<string, object>
{
      { "action", "timerqst" }     
});

        // Example: prolongCount 1, maxPlolong 2 and prolongAmount 30 give prolongCount 2 and 30
        // more seconds in leftTime.
        if (countDownMod.prolongCount < countDownMod.maxPlolong)
        {
            if (shop.IsAmountAvailable(prolongationPrice))
            {
                countDownMod.prolongCount += 1;
                countDownMod.leftTime += prolongAmount;
                timeOverText.text = prolongAmount + " seconds added";
                shop.RemoveSilver(prolongationPrice);
                // This hides the screen and restarts the countdown with the extended time already
                // added.
                HideTimeIsOver();

                if (ShortMessageController.inst != null)
                {
                    ShortMessageController.inst.ShowMessage("-" + prolongationPrice + " coins. +" + prolongAmount + " seconds added");
                }
            }
            else
            {
                ShowFundongOfferScreen();
            }
        }
        else
        {
            timeOverText.text = "sorry, you can prolongate time only " + countDownMod.maxPlolong + " times";

            if (ShortMessageController.inst != null)
            {
                ShortMessageController.inst.ShowMessage("sorry, you can prolongate time only " + countDownMod.maxPlolong + " times");
            }
        }
    }

    public void ShowFundongOfferScreen()
    {
        fundingOfferScreen.SetActive(true);
        offerScreenTitleText.text = "You have only " + shop.GetSilver() + " coins";
        offerScreenText.text = "get more coins";
        // Input stays off until HideFundongOfferScreen turns it back on.
        inputManager.active = false;
        statManager.PauseGame(false);
    }

    public void HideFundongOfferScreen()
    {
        inputManager.active = true;
        statManager.PauseGame(true);
        fundingOfferScreen.SetActive(false);
    }

    public void WatchRewardVideo()
    {
        offerScreenText.text = "loading reward video ad ...";
        // The outcome arrives later through rewardVideoWatchResult, which Start wired to
        // RewardVideoWatchCompleted.
        rewardVideo.ShowVideo();
    }

    public void BuyMoney()
    {
    }

    public void VideoWatchCompleted( bool _result )
    {
        if( _result )
        {
            shop.AddSilver(videoRewardAmount);
            offerScreenTitleText.text = "You have " + shop.GetSilver() + " coins";
            offerScreenText.text = "get more coins";
            
        }
        else
        {
            offerScreenText.text = "sory, reward ad unavailable";
        }
    }

    public void RewardVideoWatchCompleted(bool _result, int _amount)
    {
        if (_result)
        {
            // The reward never falls below videoRewardAmount: if the ad reports 5 and
            // videoRewardAmount is 20, 20 coins are added.
            if (_amount < videoRewardAmount)
            {
                _amount = videoRewardAmount;
            }

            shop.AddSilver(_amount);
            offerScreenTitleText.text = "You have " + shop.GetSilver() + " coins";
            offerScreenText.text = "get more coins";

        }
        else
        {
            offerScreenText.text = "sory, reward ad unavailable";
        }        
    }

    void Update()
    {

    }
}
