/*
 * Plays scene 0 through the GameController buttons that the console host presses, then checks what
 * the views show, the intents the dialogs read, the live PlayerModel and GameManager's notice
 * queue. Before each test the constructor deletes the saved record, restores the shared config
 * asset and zeroes its chances so rolls are steered. It then either loads the scene the first time
 * or restarts it through ExitGame. Tests set chances or player fields directly to force one branch
 * and check its numbers, and most begin with StartGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fs.Framework.Core;
using Fs.Framework.UI;
using Fs.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Plays scene 0 through GameController as the console host builds it. The game keeps static
/// state, so all tests stay in this one class and run one after another.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Resources.Load hands back its one cached instance, so this is the object the game reads, and
    /// editing it steers the game.
    /// </summary>
    private static readonly ProjectConfig Config = Resources.Load<ProjectConfig>("ProjectConfig");
    /// <summary>
    /// These read through on every use, because a restart puts a new controller and a new player in
    /// place.
    /// </summary>
    private static GameController Controller => Scene.Controller;
    private static PlayerModel Player => GameManager.GetPlayer();
    private static Queue<string> Notices => GameManager.Instance.NotifyQueue;
    private static GameEvent Events => Config.GameEvent;

    public GameTests()
    {
        // PlayerPrefs lives in this file in the working directory, so deleting it keeps saved
        // records from carrying over between tests.
        File.Delete("PlayerPrefs.json");
        // Copies the asset file back over the cached instance to undo earlier tests' edits;
        // Replace makes lists come in new instead of being appended to.
        JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectConfig.json")),
            Config, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        // Steered: no project events, and a visit that changes nothing.
        foreach (var property in Config.ProjectProperties)
            property.SpecialChance = property.DividendChance = property.BigRiseChance = property.BigFallChance = 0;
        Events.VisitEvent[0].Chance = 0;
        Events.VisitEvent[1].Chance = 1;

        SceneManager.Loader = Scene.Load;
        // The first test of the run loads scene 0; later ones restart through ExitGame, which
        // builds the scene again, as the restart test checks.
        if (Player == null)
            SceneManager.LoadScene(0);
        else
            Controller.ExitGame();
        // The queue sits on GameManager.Instance, so leftovers from the restart or from earlier
        // tests are removed before counts such as Assert.Single are checked.
        Notices.Clear();
    }

    private static string Shown(string name) => Scene.Shown[name];
    private static bool IsOpen(FsView dialog) => dialog.gameObject.activeSelf;

    /// <summary>
    /// Presses a trade button the way the host does: TradeIn and TradeOut take the project from the
    /// ProjectName intent, not from an argument.
    /// </summary>
    private static void Trade(string project, Action button)
    {
        IntentManager.SetString("ProjectName", project);
        button();
    }

    /// <summary>
    /// One share makes the project's round events roll, as the round test expects; the live data is
    /// returned so a test can change its settings and value.
    /// </summary>
    private static ProjectData Held(string project)
    {
        var data = Player.GetProject(project);
        data.Holding = 1;
        return data;
    }

    [Fact]
    public void ReadyHandsOverTheDialogsAndLoadsTheSavedRecord()
    {
        // A record with lasting parts (AchieveCredit 20, HighestRecord 5, a flag) and a per-game
        // Money of 1.
        SaveUtility.SaveJsonToPrefs("Player", new PlayerModel { AchieveCredit = 20, HighestRecord = 5, Money = 1, 百万富翁 = true });
        SceneManager.LoadScene(0);

        var manager = GameManager.Instance;
        Assert.Equal(Scene.Dialogs, new[] { manager.NotifyDialog, manager.PaymentDialog, manager.DebitDialog, manager.GameOverDialog, manager.SpecialNotifyDialog });
        // Credit shows InitialCredit plus the record's AchieveCredit, here 20 more.
        Assert.Equal((Config.InitialCredit + 20).ToString(), Shown("Credit"));
        Assert.Equal("0", Shown("Bonus"));
        Assert.True(Player.百万富翁);
        // Money does not come from the record; the game starts from 88888888 whatever was saved.
        Assert.Equal(88888888, Player.Money);
        // HighestRecord reaches the views as an intent.
        Assert.Equal(5, IntentManager.GetInt("HighestRecord"));
    }

    [Fact]
    public void StartGameDrawsTheConfiguredProjectsAndPublishesEverything()
    {
        Controller.StartGame();

        // A fresh game shows the starting money, round 0 and "--" for no loan.
        Assert.Equal("88888888", Shown("Money"));
        Assert.Equal("0", Shown("Round"));
        Assert.Equal("--", Shown("Loan"));
        foreach (var property in Config.ProjectProperties)
        {
            var project = Player.GetProject(property.Name);
            // Each configured project draws a value inside its InitialValue [min, max] and starts
            // unheld at Remain.
            Assert.InRange(project.Value, property.InitialValue[0], property.InitialValue[1]);
            Assert.Equal($"value {project.Value}, holding 0, Remain", Shown(property.Name));
        }
    }

    [Fact]
    public void VisitChargesTheFeeAndRollsOneOfTheConfiguredEvents()
    {
        Controller.StartGame();
        // With this chance at 1, the test expects the first event even though the second's chance
        // is also 1.
        Events.VisitEvent[0].Chance = 1;
        Controller.Visit();
        // A visit costs 200: 88888888 becomes 88888688.
        Assert.Equal("88888688", Shown("Money"));
        Assert.Equal(Events.VisitEvent[0].Content, IntentManager.GetString("Notification"));
        Assert.True(IsOpen(Controller.NotifyDialog));
        Assert.Equal(1, Player.Round);
        // The visit's credit, then the round's natural growth.
        Assert.Equal(Config.InitialCredit + Events.VisitEvent[0].Credit + 1, Player.Credit);

        // With both chances at 0 the third event comes up, and its Income is added after the fee.
        Events.VisitEvent[0].Chance = Events.VisitEvent[1].Chance = 0;
        var money = Player.Money;
        Controller.Visit();
        Assert.Equal(Events.VisitEvent[2].Content, IntentManager.GetString("Notification"));
        Assert.Equal(money - 200 + Events.VisitEvent[2].Income, Player.Money);

        // One below the fee, so the visit is refused with the toast and the round stays at 2.
        Player.Money = 199;
        Controller.Visit();
        Assert.Equal("持有资金不足", Shown("Toast"));
        Assert.Equal(2, Player.Round);
    }

    [Fact]
    public void SleepEndsTheRoundAndShowsTheFirstQueuedNotice()
    {
        Controller.StartGame();
        Notices.Enqueue("通知");
        // A rare dream shows instead and leaves the queue as it is; sleep again until it goes.
        for (var i = 0; i < 10 && Notices.Count > 0; i++)
            Controller.Sleep();

        // The first queued notice goes to NotifyDialog through the Notification intent, and the
        // Round view matches the player's round.
        Assert.Equal("通知", IntentManager.GetString("Notification"));
        Assert.True(IsOpen(Controller.NotifyDialog));
        Assert.Equal(Player.Round.ToString(), Shown("Round"));
    }

    [Fact]
    public void LotteryChargesTheFeeAndGrants天降横财Once()
    {
        Controller.StartGame();
        Controller.Visit();
        var credit = Player.AchieveCredit;
        var money = Player.Money;
        // Steers the lottery to its second event.
        Events.LotteryEvent[0].Chance = 0;
        Events.LotteryEvent[1].Chance = 1;

        Controller.Lottery();
        Assert.True(Player.天降横财);
        // A ticket costs 100, and then the event's Income is added.
        Assert.Equal(money - 100 + Events.LotteryEvent[1].Income, Player.Money);
        Assert.Equal(Events.LotteryEvent[1].Content, IntentManager.GetString("Notification"));
        // 天降横财 grants 10 AchieveCredit the first time; a second win adds nothing more.
        Assert.Equal(credit + 10, Player.AchieveCredit);
        Controller.Lottery();
        Assert.Equal(credit + 10, Player.AchieveCredit);
    }

    [Fact]
    public void BuyingTakesAShareAtTheOldPriceRaisesItAndLocksSelling()
    {
        Controller.StartGame();
        var project = Player.GetProject("网红制造");
        var value = project.Value;

        Trade("网红制造", Controller.TradeIn);
        Assert.Equal("1", Shown("ProjectHolding"));
        // Buying pays the old value, then raises it by value/100 rounded up; for example, a value
        // of 250 costs 250 and becomes 253.
        Assert.Equal((value + (int) Math.Ceiling(value / 100f)).ToString(), Shown("ProjectValue"));
        Assert.Equal(88888888 - value, Player.Money);

        // Selling is locked in the round of a buy; a holding of 90 hits the cap that the toast
        // reports, and zero money blocks buying another project.
        Trade("网红制造", Controller.TradeOut);
        Assert.Equal("下回合才能卖出", Shown("Toast"));
        project.Holding = 90;
        Trade("网红制造", Controller.TradeIn);
        Assert.Equal("已最大占有", Shown("Toast"));
        Player.Money = 0;
        Trade("虚拟主播", Controller.TradeIn);
        Assert.Equal("持有资金不足", Shown("Toast"));
    }

    [Fact]
    public void SellingPaysTheValueLowersItAndLocksBuying()
    {
        Controller.StartGame();
        // Selling with no share is refused; a buy, then a visit to start a new round, makes one
        // share sellable.
        Trade("虚拟主播", Controller.TradeOut);
        Assert.Equal("份额不足", Shown("Toast"));
        Trade("虚拟主播", Controller.TradeIn);
        Controller.Visit();
        var value = Player.GetProject("虚拟主播").Value;
        var money = Player.Money;

        Trade("虚拟主播", Controller.TradeOut);
        Assert.Equal("0", Shown("ProjectHolding"));
        // Selling pays the current value, then lowers it by value/100 truncated; for example, 250
        // pays 250 and becomes 248.
        Assert.Equal((value - value / 100).ToString(), Shown("ProjectValue"));
        Assert.Equal(money + value, Player.Money);
        Trade("虚拟主播", Controller.TradeIn);
        Assert.Equal("下回合才能买入", Shown("Toast"));
    }

    [Fact]
    public void LoanOffersCreditPointsTimesAThousandOrAsksForRepayment()
    {
        Controller.StartGame();
        Controller.Loan();
        Assert.True(IsOpen(Controller.DebitDialog));
        // With no loan, Loan opens DebitDialog offering credit points times 1000; the record was
        // deleted, so the points equal InitialCredit.
        Assert.Contains($"贷款数额:{Config.InitialCredit * 1000} ", IntentManager.GetString("DebitDialog"));

        // Once a loan is out, Loan opens PaymentDialog instead, and its text starts with the
        // current loan.
        Controller.Debit();
        Controller.Loan();
        Assert.True(IsOpen(Controller.PaymentDialog));
        Assert.StartsWith($"当前贷款:{Config.InitialCredit * 1000} ", IntentManager.GetString("PaymentDialog"));
    }

    [Fact]
    public void DebitLendsCreditPointsTimesAThousandFor24Rounds()
    {
        Controller.StartGame();
        Controller.Debit();
        // The loan, credit points times 1000, is added to money and is due in 24 rounds.
        Assert.Equal((88888888 + Config.InitialCredit * 1000).ToString(), Shown("Money"));
        Assert.Equal((Config.InitialCredit * 1000).ToString(), Shown("Loan"));
        Assert.Equal("24", Shown("ReturnTime"));
    }

    [Fact]
    public void PayRepaysLoanAndInterestOrNothing()
    {
        Controller.StartGame();
        Controller.Debit();
        Controller.Visit();
        var loan = Player.Loan;
        var money = Player.Money;
        // One short of the loan plus one round of 2% interest (a loan of 100000 accrues 2000), so
        // payment is refused and the loan stays.
        Player.Money = loan + Player.Interest - 1;
        Controller.Pay();
        Assert.Equal("资金不足", Shown("Toast"));
        Assert.Equal(loan, Player.Loan);

        Player.Money = money;
        Controller.Pay();
        // Full payment takes the loan and interest out of money and shows "--" for both.
        Assert.Equal((money - loan - loan * 2 / 100).ToString(), Shown("Money"));
        Assert.Equal("--", Shown("Loan"));
        Assert.Equal("--", Shown("Interest"));
    }

    [Fact]
    public void CheckEventShowsQueuedNoticesInTheirDialogsThenClosesBoth()
    {
        // A notice starting with S goes to SpecialNotifyDialog without the S, and a plain one goes
        // to NotifyDialog. Each CheckEvent shows one notice, and once the queue is empty both
        // dialogs close.
        Notices.Enqueue("S特别");
        Notices.Enqueue("普通");
        Controller.CheckEvent();
        Assert.Equal("特别", IntentManager.GetString("SpecialNotification"));
        Assert.True(IsOpen(Controller.SpecialNotifyDialog));
        Controller.CheckEvent();
        Assert.Equal("普通", IntentManager.GetString("Notification"));
        Assert.True(IsOpen(Controller.NotifyDialog));
        Controller.CheckEvent();
        Assert.False(IsOpen(Controller.SpecialNotifyDialog));
        Assert.False(IsOpen(Controller.NotifyDialog));
    }

    [Fact]
    public void RoundGrowsCreditAndRollsTheEventsOfHeldProjectsWithin0AndMaxValue()
    {
        Controller.StartGame();
        var special = Held("短视频自媒体");
        // Each held project is steered into one event: special, dividend, a big rise at its max
        // value, and a big fall.
        special.ProjectProperty.SpecialChance = 1;
        var dividend = Held("假面骑装");
        dividend.ProjectProperty.DividendChance = 1;
        var rise = Held("网红制造");
        rise.ProjectProperty.BigRiseChance = 1;
        rise.Value = rise.MaxValue;
        var fall = Held("虚拟主播");
        fall.ProjectProperty.BigFallChance = 1;
        // A ratio of -2 would take the value below zero, so it is clamped to 0.
        Events.BigFallEvent.Ratio = -2;
        var specialValue = special.Value;
        var dividendValue = dividend.Value;

        Controller.Visit();
        // Only the natural +1, since the steered visit event gives no credit.
        Assert.Equal(Config.InitialCredit + 1, Player.Credit);
        // The special event adds the value times the TikTok ratio, truncated to an int.
        Assert.Equal(specialValue + (int) (specialValue * Events.TikTokEvent.Ratio), special.Value);
        // The dividend, value/100, lands after Money was last published, so the shown money is
        // that much behind.
        Assert.Equal(int.Parse(Shown("Money")) + dividendValue / 100, Player.Money);
        // Already at MaxValue, the big rise stays clamped there.
        Assert.Equal(rise.MaxValue, rise.Value);
        Assert.Equal(0, fall.Value);
        // The expected order differs from the order the projects were set up here; the dividend
        // comes last, with its amount appended.
        Assert.Equal(new[]
        {
            "短视频自媒体\n" + Events.TikTokEvent.Content,
            "网红制造\n" + Events.BigRiseEvent.Content,
            "虚拟主播\n" + Events.BigFallEvent.Content,
            "假面骑装\n" + Events.ProfitEvent.Content + "\n持有资金+" + dividendValue / 100
        }, Notices);
    }

    [Fact]
    public void LoanAccrues2PercentAndIsSettledOrEndsTheGameAtTheDeadline()
    {
        Controller.StartGame();
        Controller.Debit();
        var loan = Player.Loan;
        Controller.Visit();
        Controller.Visit();
        // Interest grows by loan*2/100 each round (2000 a round on 100000), and the deadline
        // counts down from 24.
        Assert.Equal(2 * (loan * 2 / 100), Player.Interest);
        Assert.Equal(22, Player.ReturnTime);

        Player.ReturnTime = 2;
        // With two rounds left, the visit queues a repayment warning.
        Controller.Visit();
        Assert.Equal("请及时还清贷款！ 否则后果十分严重！", Notices.Dequeue());
        var money = Player.Money;
        // At the deadline, the loan and four rounds of interest are taken from money along with
        // the visit fee, and one notice stays queued.
        Controller.Visit();
        Assert.Equal(0, Player.Loan);
        Assert.Equal(money - 200 - loan - 4 * (loan * 2 / 100), Player.Money);
        Assert.Single(Notices);

        Controller.Debit();
        Player.ReturnTime = 1;
        Player.Money = 200;
        // The 200 fee leaves 0 money at the deadline, so the loan isn't settled, the game-over
        // dialog opens and no notice is queued.
        Controller.Visit();
        Assert.True(IsOpen(Controller.GameOverDialog));
        Assert.Empty(Notices);
    }

    [Fact]
    public void ProjectAchievementGrantsCreditOncePerRecordAndItsNoticeOncePerGame()
    {
        Controller.StartGame();
        Controller.Visit();
        var credit = Player.AchieveCredit;
        void Reach宅男之敌()
        {
            var streamer = Player.GetProject("虚拟主播");
            streamer.Holding = 70;
            streamer.Value = streamer.MaxValue;
        }
        // Holds 70 of 虚拟主播 at its max value; two visits check that the notice is queued only once
        // in a game.
        Reach宅男之敌();
        Controller.Visit();
        Controller.Visit();
        // 宅男之敌, and 失去理智 for holding 50.
        Assert.Equal(credit + 20, Player.AchieveCredit);
        Assert.Single(Notices, "S" + Events.宅男之敌);

        Controller.ExitGame();
        // The granted credit lasts past ExitGame through the record.
        Assert.Equal((Config.InitialCredit + credit + 20).ToString(), Shown("Credit"));
        Notices.Clear();
        Controller.StartGame();
        // In a new game the achievement grants no more credit but queues its notice again.
        Reach宅男之敌();
        Controller.Visit();
        Assert.Equal(credit + 20, Player.AchieveCredit);
        Assert.Single(Notices, "S" + Events.宅男之敌);
    }

    [Fact]
    public void HighestRecordIsTakenAtRound100()
    {
        Controller.StartGame();
        // The next visit makes round 99 and records nothing; the one after makes 100, which stores
        // money as HighestRecord and also sets it as an intent.
        Player.Round = 98;
        Controller.Visit();
        Assert.Equal(0, Player.HighestRecord);
        Controller.Visit();
        Assert.Equal(Player.Money, Player.HighestRecord);
        Assert.Equal(Player.Money, IntentManager.GetInt("HighestRecord"));
    }

    [Fact]
    public void UpdateViewPublishesAndSavesTheRecord()
    {
        Controller.StartGame();
        Player.Money = 1234;
        // UpdateView publishes the values and also saves the player under the Player key.
        Controller.UpdateView();
        Assert.Equal("1234", Shown("Money"));
        Assert.Equal(1234, SaveUtility.LoadJsonFromPrefs<PlayerModel>("Player").Money);
    }

    [Fact]
    public void RestartClearsBonusIntentsAndViewsAndBuildsTheSceneAgainWithTheRecord()
    {
        Controller.StartGame();
        Controller.Visit();
        Controller.UpdateView();
        // Keeps the old player, controller and view record to compare after the restart.
        var player = Player;
        player.Bonus = 5;
        var controller = Controller;
        var shown = Scene.Shown;

        Controller.ExitGame();
        // ExitGame zeroes Bonus on the old player and clears the intents.
        Assert.Equal(0, player.Bonus);
        Assert.Null(IntentManager.GetString("Notification"));
        Assert.NotSame(controller, Controller);
        // The new scene's credit includes the saved AchieveCredit, and the lasting flag comes back
        // with the record.
        Assert.Equal((Config.InitialCredit + player.AchieveCredit).ToString(), Shown("Credit"));
        Assert.True(Player.百万富翁);
        Controller.StartGame();
        // The old record still holds 88888688 from the first game's visit, so the new game's
        // 88888888 reaches only the new views.
        Assert.Equal("88888688", shown["Money"]);
    }

    [Fact]
    public void AchievementCoversShowWhileTheAchievementIsLocked()
    {
        Player.百万富翁 = true;
        // A cover stays open for each locked achievement; with only 百万富翁 reached, every other type
        // name shows, in enum order.
        var locked = Enum.GetNames<AchievementItem.AchivementType>().Where(name => name != "百万富翁");
        Assert.Equal(locked, Scene.OpenAchievements());
    }

    [Fact]
    public void StaticReadsGiveTheCurrentPlayer()
    {
        Controller.StartGame();
        Controller.Visit();
        // The static reads follow the live player: the shown money, and round 1 after one visit.
        Assert.Equal(Shown("Money"), GameManager.GetPlayerMoney().ToString());
        Assert.Equal(1, GameManager.GetPlayer().Round);
    }
}
