/*
 * Binds the scene UI to the GameManager singleton. On Start it hands the five dialog views to the
 * manager and calls OnGameReady, which loads the player. Every other method is a parameterless
 * button handler that forwards to one manager call, so those handlers rely on Start having run
 * first.
 */
using Fs.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public FsView NotifyDialog;
    public FsView PaymentDialog;
    public FsView DebitDialog;
    public FsView GameOverDialog;
    public FsView SpecialNotifyDialog;


    void Start ()
    {
        // The manager's loan, round and notification logic shows these views, so they are assigned
        // before OnGameReady runs.
        GameManager.Instance.NotifyDialog = NotifyDialog;
        GameManager.Instance.PaymentDialog = PaymentDialog;
        GameManager.Instance.DebitDialog = DebitDialog;
        GameManager.Instance.GameOverDialog = GameOverDialog;
        GameManager.Instance.SpecialNotifyDialog = SpecialNotifyDialog;
        GameManager.Instance.OnGameReady();
    }

    public void TradeIn()
    {
        GameManager.Instance.Trade(TradeType.Buy);
    }
    public void TradeOut()
    {
        GameManager.Instance.Trade(TradeType.Sell);
    }
    public void StartGame()
    {
        GameManager.Instance.OnGameStart();
    }
    public void Visit()
    {
        // Visit, Sleep and Lottery each advance one round through NextRound, each with a different
        // option.
        GameManager.Instance.NextRound(OptionType.Visit);
    }

    public void Sleep()
    {
        GameManager.Instance.NextRound(OptionType.Sleep);
    }

    public void Lottery()
    {
        GameManager.Instance.NextRound(OptionType.Lottery);
    }

    /// <summary>
    /// Each press shows the next queued notification, or hides both notification dialogs once the
    /// queue is empty.
    /// </summary>
    public void CheckEvent()
    {
        GameManager.Instance.CheckEvent();
    }

    public void ExitGame()
    {
        GameManager.Instance.OnGameRestart();
    }

    public void UpdateView()
    {
        GameManager.Instance.UpdateView();
    }
    public void Pay()
    {
        GameManager.Instance.PayDebit();
    }
    public void Debit()
    {
        GameManager.Instance.MakeDebit();
    }

    public void Loan()
    {
        GameManager.Instance.ShowLoanDialog();
    }
}
